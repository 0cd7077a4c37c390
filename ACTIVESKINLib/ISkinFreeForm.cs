/*
 * Declares, for COM interop, a native interface holding the settings of a free-form window: a
 * background image rectangle, a layered-window value, an integer threshold, a show transition, a
 * popup menu, five event slots, and a call that opens a popup menu at a point. Calls bind to
 * native vtable slots in declaration order, so members must stay in the native order.
 */
namespace ACTIVESKINLib
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    [ComImport, Guid("299B492B-04E3-4648-8A42-5E6E5E2DAA8E"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface ISkinFreeForm
    {
        [MethodImpl(MethodImplOptions.InternalCall)]
        SkinImageRect GetBackground();
        [MethodImpl(MethodImplOptions.InternalCall)]
        void SetBackground([In] ref SkinImageRect newVal);
        [MethodImpl(MethodImplOptions.InternalCall)]
        SkinLayeredWindow GetLayeredWindow();
        /// <summary>
        /// Unlike most setters here, SetLayeredWindow and SetThreshold take their value by value
        /// rather than by reference, and this must match the native signature.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        void SetLayeredWindow([In] SkinLayeredWindow newVal);
        [MethodImpl(MethodImplOptions.InternalCall)]
        int GetThreshold();
        [MethodImpl(MethodImplOptions.InternalCall)]
        void SetThreshold([In] int newVal);
        [MethodImpl(MethodImplOptions.InternalCall)]
        SkinTransitionKey GetShowTransition();
        [MethodImpl(MethodImplOptions.InternalCall)]
        void SetShowTransition([In] ref SkinTransitionKey newVal);
        [MethodImpl(MethodImplOptions.InternalCall)]
        SkinPopupMenu GetPopupMenu();
        [MethodImpl(MethodImplOptions.InternalCall)]
        void SetPopupMenu([In] ref SkinPopupMenu newVal);
        /// <summary>
        /// The five event pairs that follow all use SkinEvent and differ only in slot position, so
        /// swapping two of them would silently route one event to the other's slot.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        SkinEvent GetOnShow();
        [MethodImpl(MethodImplOptions.InternalCall)]
        void SetOnShow([In] ref SkinEvent newVal);
        [MethodImpl(MethodImplOptions.InternalCall)]
        SkinEvent GetOnActivate();
        [MethodImpl(MethodImplOptions.InternalCall)]
        void SetOnActivate([In] ref SkinEvent newVal);
        [MethodImpl(MethodImplOptions.InternalCall)]
        SkinEvent GetOnDeactivate();
        [MethodImpl(MethodImplOptions.InternalCall)]
        void SetOnDeactivate([In] ref SkinEvent newVal);
        [MethodImpl(MethodImplOptions.InternalCall)]
        SkinEvent GetOnMouseIn();
        [MethodImpl(MethodImplOptions.InternalCall)]
        void SetOnMouseIn([In] ref SkinEvent newVal);
        [MethodImpl(MethodImplOptions.InternalCall)]
        SkinEvent GetOnMouseOut();
        [MethodImpl(MethodImplOptions.InternalCall)]
        void SetOnMouseOut([In] ref SkinEvent newVal);
        /// <summary>
        /// TrackPopupMenu is the only member here that is not a Get/Set accessor; it passes three
        /// ints through and returns nothing, while a failing HRESULT surfaces as an exception.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        void TrackPopupMenu([In] int hMenu, [In] int x, [In] int y);
    }
}
