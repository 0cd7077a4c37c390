/*
 * Managed view of a native COM interface that reads and writes a frame's image section, caption
 * color and image, text style and alpha-blend flag as Get/Set pairs. No method sets PreserveSig,
 * so the runtime treats each native return as an HRESULT, throws on failure and hands back the
 * final out value as the managed return.
 */
namespace ACTIVESKINLib
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    /// <summary>
    /// InterfaceIsIUnknown: the method order here must match the native
    /// vtable slot order exactly; reordering or inserting members breaks every call after that
    /// point.
    /// </summary>
    [ComImport, Guid("AF69AF39-694C-4D15-A7A2-A7E0F2F4B0B9"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface ISkinFrame
    {
        [MethodImpl(MethodImplOptions.InternalCall)]
        SkinImageSection GetFrame();
        [MethodImpl(MethodImplOptions.InternalCall)]
        void SetFrame([In] ref SkinImageSection newVal);
        /// <summary>
        /// Setters take the value as an [In] ref, so the native side receives a pointer to the
        /// caller's value and nothing is copied back.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        SkinARGB GetCaptionColor();
        [MethodImpl(MethodImplOptions.InternalCall)]
        void SetCaptionColor([In] ref SkinARGB newVal);
        [MethodImpl(MethodImplOptions.InternalCall)]
        SkinImageSection GetCaptionImage();
        [MethodImpl(MethodImplOptions.InternalCall)]
        void SetCaptionImage([In] ref SkinImageSection newVal);
        [MethodImpl(MethodImplOptions.InternalCall)]
        SkinTextStyle GetTextStyle();
        [MethodImpl(MethodImplOptions.InternalCall)]
        void SetTextStyle([In] ref SkinTextStyle newVal);
        [MethodImpl(MethodImplOptions.InternalCall)]
        bool GetAlphaBlend();
        [MethodImpl(MethodImplOptions.InternalCall)]
        void SetAlphaBlend([In] bool newVal);
    }
}
