namespace ACTIVESKINLib
{
    using System;
    using System.CodeDom.Compiler;
    using System.Reflection;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    /// <summary>
    /// TypeLibType FDual | FDispatchable marks this as a dispatchable, dual-style type. DefaultMember makes
    /// Caption the default member for late-bound callers.
    /// </summary>
    [ComImport, DefaultMember("Caption"), Guid("4921908C-7090-4D37-A6B3-FC447F08378A"), TypeLibType(TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable)]
    public interface ISkinLabel
    {
        /// <summary>
        /// DispId -512 is the standard DISPID_FONT. A let_ name with SpecialName binds this as a
        /// property put, taking an OLE font by value.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(-512), SpecialName]
        void let_Font([In, MarshalAs(UnmanagedType.Interface), ComAliasName("stdole.IFontDisp")] stdole.IFontDisp pFont);

        /// <summary>
        /// The members AxSkinLabel uses, with the DispIds it gives them.
        /// </summary>
        [DispId(-512)]
        stdole.IFontDisp Font { [return: MarshalAs(UnmanagedType.Interface)] get; [param: In, MarshalAs(UnmanagedType.Interface)] set; }

        [DispId(1)]
        SkinLabelAlignment Alignment { get; set; }

        [DispId(0)]
        string Caption { [return: MarshalAs(UnmanagedType.BStr)] get; [param: In, MarshalAs(UnmanagedType.BStr)] set; }

        [DispId(2)]
        bool Enabled { get; set; }

        [DispId(-515)]
        int hWnd { get; }
    }
}
