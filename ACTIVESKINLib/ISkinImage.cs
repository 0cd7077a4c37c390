/*
 * Exposes a native image object to managed code. Its members create, empty, load and save the
 * image, read its info, build regions and draw text. Others compose other images onto it by blit,
 * tile, stretch or section, premultiply or unpremultiply alpha, and draw to or lock a device
 * context. It can also fill, run a transition between two images, and set hue. Drawing members
 * take the target area as a SkinRect by reference and any source image as a COM interface pointer,
 * and calls bind by declaration order.
 */
namespace ACTIVESKINLib
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    [ComImport, InterfaceType(ComInterfaceType.InterfaceIsIUnknown), Guid("1F8BB9F7-EBA0-4AC5-8980-FB4E872BA057")]
    public interface ISkinImage
    {
        [MethodImpl(MethodImplOptions.InternalCall)]
        void Create([In] int sx, [In] int sy);
        [MethodImpl(MethodImplOptions.InternalCall)]
        void Empty();
        [MethodImpl(MethodImplOptions.InternalCall)]
        void LoadFile([In, MarshalAs(UnmanagedType.BStr)] string FileName);
        [MethodImpl(MethodImplOptions.InternalCall)]
        void SaveFile([In, MarshalAs(UnmanagedType.BStr)] string FileName);
        [MethodImpl(MethodImplOptions.InternalCall)]
        SkinImageInfo GetInfo();
        [MethodImpl(MethodImplOptions.InternalCall)]
        void ApplyColorKey([In] ref SkinRect Area, [In] ref SkinRGB Key);
        /// <summary>
        /// AlphaThreshold is a plain byte with no In attribute; as a value parameter it still
        /// travels only into the call.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        int GetRgn([In] ref SkinRect Area, byte AlphaThreshold);
        [MethodImpl(MethodImplOptions.InternalCall)]
        void DrawText([In] ref SkinRect Area, [In, MarshalAs(UnmanagedType.BStr)] string Text, [In] int hFont, [In] ref SkinTextStyle TextStyle);
        [MethodImpl(MethodImplOptions.InternalCall)]
        int GetClipRegion();
        [MethodImpl(MethodImplOptions.InternalCall)]
        void SetClipRegion([In] int newVal);
        /// <summary>
        /// BitBlt places Overlay at a single point, while Tile and Stretch take a source rectangle
        /// of Overlay; all three take a SkinBlend mode first.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        void BitBlt([In] SkinBlend blend, [In] ref SkinRect Area, [In, MarshalAs(UnmanagedType.Interface)] SkinImage Overlay, [In] ref SkinPoint OverlayCoord);
        [MethodImpl(MethodImplOptions.InternalCall)]
        void Tile([In] SkinBlend blend, [In] ref SkinRect Area, [In, MarshalAs(UnmanagedType.Interface)] SkinImage Overlay, [In] ref SkinRect OverlayRect);
        [MethodImpl(MethodImplOptions.InternalCall)]
        void Stretch([In] SkinBlend blend, [In] ref SkinRect Area, [In, MarshalAs(UnmanagedType.Interface)] SkinImage Overlay, [In] ref SkinRect OverlayRect);
        [MethodImpl(MethodImplOptions.InternalCall)]
        void ComposeSection([In] SkinBlend blend, [In] ref SkinRect Area, [In, MarshalAs(UnmanagedType.Interface)] SkinImage Image, [In] ref SkinImageSection Section);
        /// <summary>
        /// A C# caller that omits nThreshold passes 0; the default is compiled into each call site,
        /// so changing it here affects only recompiled callers.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        void UnPremultiply([In] ref SkinRect Area, [In] byte nThreshold = 0);
        [MethodImpl(MethodImplOptions.InternalCall)]
        void Premultiply([In] ref SkinRect Area);
        [MethodImpl(MethodImplOptions.InternalCall)]
        void DrawToDC([In] int hdcDest, [In] int XDest, [In] int YDest, [In] int Width, [In] int Height, [In] int XSrc, [In] int YSrc);
        [MethodImpl(MethodImplOptions.InternalCall)]
        int LockDCForRead();
        /// <summary>
        /// GDIAlpha defaults to 0xff when a C# caller omits it; unlike LockDCForRead, this variant
        /// also takes an Area.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        int LockDCForReadWrite([In] ref SkinRect Area, [In] byte GDIAlpha = 0xff);
        [MethodImpl(MethodImplOptions.InternalCall)]
        void UnlockDC();
        [MethodImpl(MethodImplOptions.InternalCall)]
        void Fill([In] SkinBlend blend, [In] ref SkinRect Area, [In] ref SkinARGB Color);
        /// <summary>
        /// Progress is passed as a float with no bound declared here, so any range check lies with
        /// the native implementation.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        void Transition([In, MarshalAs(UnmanagedType.Interface)] SkinImage InA, [In, MarshalAs(UnmanagedType.Interface)] SkinImage InB, [In] float Progress, [In] SkinTransition eTransition, [In] SkinDirection eDirection);
        [MethodImpl(MethodImplOptions.InternalCall)]
        void DrawError([In] ref SkinRect Area);
        /// <summary>
        /// Here AdjustPixels is required, whereas the collection-level SetHue makes its second flag
        /// optional.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        void SetHue([In] int newVal, [In] bool AdjustPixels);
        [MethodImpl(MethodImplOptions.InternalCall)]
        int GetHue();
    }
}
