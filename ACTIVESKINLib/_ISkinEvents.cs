/*
 * Declares the dispatch interface through which a skin COM object calls back into managed code,
 * plus one delegate per callback. Each call names its ISkinObject source first; mouse calls add a
 * SkinMouse button and x, y; scroll calls add a new position; and Render adds a SkinImage buffer
 * plus a position. Because the interface is IDispatch-based, the COM side invokes methods by
 * DispId, so those numbers, not the method names, must match what the object fires. Each method
 * has a delegate of the same name and signature, marked ComVisible(false) so that it stays on the
 * managed side.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace ACTIVESKINLib
{
    //
    // Event interfaces
    //

    [ComImport]
    [TypeLibType(TypeLibTypeFlags.FDispatchable)]
    [Guid("F3FC950C-7583-4377-BAD8-EFBEAA33273C")]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface _ISkinEvents
    {
        /// <summary>
        /// DispIds are sparse (2, 11, 13, 20 to 26, 30, 31); a changed DispId no longer matches the
        /// call the COM object makes.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(2)]
        void SkinEvent([In][MarshalAs(UnmanagedType.Interface)] ISkinObject Source, [In][MarshalAs(UnmanagedType.BStr)] string EventName);

        /// <summary>
        /// Render passes the target SkinImage as a COM interface, plus the x, y position for
        /// drawing.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(11)]
        void Render([In][MarshalAs(UnmanagedType.Interface)] ISkinObject Source, [In][MarshalAs(UnmanagedType.Interface)] SkinImage ScreenBuffer, [In] int PositionX, [In] int PositionY);

        /// <summary>
        /// SourceHWND is passed as a 32-bit int, not an IntPtr.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(13)]
        void SkinTimer([In][MarshalAs(UnmanagedType.Interface)] ISkinObject Source, [In] int SourceHWND, [In] int PassedTime);

        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(20)]
        void Click([In][MarshalAs(UnmanagedType.Interface)] ISkinObject Source);

        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(21)]
        void DblClick([In][MarshalAs(UnmanagedType.Interface)] ISkinObject Source);

        /// <summary>
        /// MouseDown and MouseUp carry the button, but MouseMove at DispId 26 has only coordinates,
        /// so button state is known only from the down and up calls.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(22)]
        void MouseDown([In][MarshalAs(UnmanagedType.Interface)] ISkinObject Source, [In] SkinMouse Button, [In] int x, [In] int y);

        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(23)]
        void MouseUp([In][MarshalAs(UnmanagedType.Interface)] ISkinObject Source, [In] SkinMouse Button, [In] int x, [In] int y);

        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(24)]
        void MouseIn([In][MarshalAs(UnmanagedType.Interface)] ISkinObject Source);

        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(25)]
        void MouseOut([In][MarshalAs(UnmanagedType.Interface)] ISkinObject Source);

        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(26)]
        void MouseMove([In][MarshalAs(UnmanagedType.Interface)] ISkinObject Source, [In] int x, [In] int y);

        /// <summary>
        /// Scroll and ScrollTrack both deliver only the new int position; their DispIds 30 and 31
        /// tell them apart.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(30)]
        void Scroll([In][MarshalAs(UnmanagedType.Interface)] ISkinObject Source, [In] int NewPos);

        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(31)]
        void ScrollTrack([In][MarshalAs(UnmanagedType.Interface)] ISkinObject Source, [In] int NewPos);
    }

    /// <summary>
    /// Delegate parameters repeat the interface's marshalling attributes, so a handler of this type
    /// matches the Click signature exactly.
    /// </summary>
    [ComVisible(false)]
    public delegate void _ISkinEvents_ClickEventHandler([In][MarshalAs(UnmanagedType.Interface)] ISkinObject Source);

    [ComVisible(false)]
    public delegate void _ISkinEvents_DblClickEventHandler([In][MarshalAs(UnmanagedType.Interface)] ISkinObject Source);

    [ComVisible(false)]
    public delegate void _ISkinEvents_MouseDownEventHandler([In][MarshalAs(UnmanagedType.Interface)] ISkinObject Source, [In] SkinMouse Button, [In] int x, [In] int y);

    [ComVisible(false)]
    public delegate void _ISkinEvents_MouseInEventHandler([In][MarshalAs(UnmanagedType.Interface)] ISkinObject Source);

    [ComVisible(false)]
    public delegate void _ISkinEvents_MouseMoveEventHandler([In][MarshalAs(UnmanagedType.Interface)] ISkinObject Source, [In] int x, [In] int y);

    [ComVisible(false)]
    public delegate void _ISkinEvents_MouseOutEventHandler([In][MarshalAs(UnmanagedType.Interface)] ISkinObject Source);

    [ComVisible(false)]
    public delegate void _ISkinEvents_MouseUpEventHandler([In][MarshalAs(UnmanagedType.Interface)] ISkinObject Source, [In] SkinMouse Button, [In] int x, [In] int y);

    [ComVisible(false)]
    public delegate void _ISkinEvents_RenderEventHandler([In][MarshalAs(UnmanagedType.Interface)] ISkinObject Source, [In][MarshalAs(UnmanagedType.Interface)] SkinImage ScreenBuffer, [In] int PositionX, [In] int PositionY);

    [ComVisible(false)]
    public delegate void _ISkinEvents_ScrollEventHandler([In][MarshalAs(UnmanagedType.Interface)] ISkinObject Source, [In] int NewPos);

    [ComVisible(false)]
    public delegate void _ISkinEvents_ScrollTrackEventHandler([In][MarshalAs(UnmanagedType.Interface)] ISkinObject Source, [In] int NewPos);

    [ComVisible(false)]
    public delegate void _ISkinEvents_SkinEventEventHandler([In][MarshalAs(UnmanagedType.Interface)] ISkinObject Source, [In][MarshalAs(UnmanagedType.BStr)] string EventName);

    [ComVisible(false)]
    public delegate void _ISkinEvents_SkinTimerEventHandler([In][MarshalAs(UnmanagedType.Interface)] ISkinObject Source, [In] int SourceHWND, [In] int PassedTime);
}
