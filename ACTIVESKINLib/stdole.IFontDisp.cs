using System.Runtime.InteropServices;

namespace stdole
{
    /// <summary>
    /// The OLE font dispinterface from stdole, which has no reference assembly here. Only the type
    /// is used (ISkinLabel.Font and AxSkinLabel hand it to AxHost); no member of it is called.
    /// </summary>
    [ComImport, Guid("BEF6E003-A874-101A-8BBA-00AA00300CAB"), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface IFontDisp
    {
    }
}
