/*
 * Declares a native image collection addressed by index and by name. Members add, load, find,
 * delete, rename and replace entries, get a scratch image of a given size, and set or read a hue
 * for the whole set.
 */
namespace ACTIVESKINLib
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    [ComImport, InterfaceType(ComInterfaceType.InterfaceIsIUnknown), Guid("4518C2DD-0CE0-4B00-BA96-78DA09B52835")]
    public interface ISkinImages
    {
        [MethodImpl(MethodImplOptions.InternalCall)]
        int GetImageCount();
        /// <summary>
        /// Images cross as COM interface pointers, so the returned SkinImage is a runtime wrapper
        /// over the native object rather than a copy.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)][return: MarshalAs(UnmanagedType.Interface)]
        SkinImage GetImage([In] int Index);
        [MethodImpl(MethodImplOptions.InternalCall)]
        void SetImage([In] int Index, [In, MarshalAs(UnmanagedType.Interface)] SkinImage newVal);
        [MethodImpl(MethodImplOptions.InternalCall)][return: MarshalAs(UnmanagedType.BStr)]
        string GetImageName([In] int Index);
        [MethodImpl(MethodImplOptions.InternalCall)]
        void SetImageName([In] int Index, [In, MarshalAs(UnmanagedType.BStr)] string Name);
        [MethodImpl(MethodImplOptions.InternalCall)]
        void AddImage([In, MarshalAs(UnmanagedType.BStr)] string Name, [In, MarshalAs(UnmanagedType.Interface)] SkinImage Image);
        [MethodImpl(MethodImplOptions.InternalCall)][return: MarshalAs(UnmanagedType.Interface)]
        SkinImage LoadImage([In, MarshalAs(UnmanagedType.BStr)] string FileName);
        [MethodImpl(MethodImplOptions.InternalCall)][return: MarshalAs(UnmanagedType.Interface)]
        SkinImage FindImage([In, MarshalAs(UnmanagedType.BStr)] string Name);
        [MethodImpl(MethodImplOptions.InternalCall)]
        void DeleteImage([In] int Index);
        [MethodImpl(MethodImplOptions.InternalCall)][return: MarshalAs(UnmanagedType.Interface)]
        SkinImage GetTempImage([In] int sx, [In] int sy);
        /// <summary>
        /// Lossless defaults to true for C# callers that omit it, and that value is compiled into
        /// each calling site.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        void SetHue([In] int newVal, [In] bool Lossless = true);
        [MethodImpl(MethodImplOptions.InternalCall)]
        int GetHue();
    }
}
