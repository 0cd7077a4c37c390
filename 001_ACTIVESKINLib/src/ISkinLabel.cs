namespace ACTIVESKINLib
{
    using System;
    using System.CodeDom.Compiler;
    using System.Reflection;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    /// <summary>
    /// TypeLibType 0x1040 marks this as a dispatchable, dual-style type. DefaultMember makes
    /// Caption the default member for late-bound callers.
    /// </summary>
    [ComImport, DefaultMember("Caption"), Guid("4921908C-7090-4D37-A6B3-FC447F08378A"), TypeLibType((short) 0x1040)]
    public interface ISkinLabel
    {
        /// <summary>
        /// DispId -512 is the standard DISPID_FONT. A let_ name with SpecialName binds this as a
        /// property put, taking an OLE font by value.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(-512), SpecialName]
        void let_Font([In, MarshalAs(UnmanagedType.Interface), ComAliasName("stdole.IFontDisp")] stdole.IFontDisp pFont);
    }
}
