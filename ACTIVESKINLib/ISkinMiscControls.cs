/*
 * Declares a native interface holding image sections for standard window parts: a frame, an MDI
 * client, a toolbar with four button states, a status bar and its items. Every member is a Get/Set
 * pair over SkinImageSection. Getters return the value through the HRESULT-to-return mapping, and
 * setters pass a pointer to the caller's value.
 */
namespace ACTIVESKINLib
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    [ComImport, InterfaceType(ComInterfaceType.InterfaceIsIUnknown), Guid("4820CD81-5043-4C9C-9CBB-0AB5A1C6AEC8")]
    public interface ISkinMiscControls
    {
        [MethodImpl(MethodImplOptions.InternalCall)]
        SkinImageSection GetFrame();
        [MethodImpl(MethodImplOptions.InternalCall)]
        void SetFrame([In] ref SkinImageSection newVal);
        [MethodImpl(MethodImplOptions.InternalCall)]
        SkinImageSection GetMDIClient();
        [MethodImpl(MethodImplOptions.InternalCall)]
        void SetMDIClient([In] ref SkinImageSection newVal);
        [MethodImpl(MethodImplOptions.InternalCall)]
        SkinImageSection GetToolbar();
        [MethodImpl(MethodImplOptions.InternalCall)]
        void SetToolbar([In] ref SkinImageSection newVal);
        /// <summary>
        /// The four toolbar state pairs sit between Toolbar and StatusBar; since calls bind by slot
        /// position, inserting a pair anywhere other than its native place shifts every later slot.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        SkinImageSection GetToolbarNormal();
        [MethodImpl(MethodImplOptions.InternalCall)]
        void SetToolbarNormal([In] ref SkinImageSection newVal);
        [MethodImpl(MethodImplOptions.InternalCall)]
        SkinImageSection GetToolbarPressed();
        [MethodImpl(MethodImplOptions.InternalCall)]
        void SetToolbarPressed([In] ref SkinImageSection newVal);
        [MethodImpl(MethodImplOptions.InternalCall)]
        SkinImageSection GetToolbarHighlighted();
        [MethodImpl(MethodImplOptions.InternalCall)]
        void SetToolbarHighlighted([In] ref SkinImageSection newVal);
        [MethodImpl(MethodImplOptions.InternalCall)]
        SkinImageSection GetToolbarDisabled();
        [MethodImpl(MethodImplOptions.InternalCall)]
        void SetToolbarDisabled([In] ref SkinImageSection newVal);
        /// <summary>
        /// StatusBar and StatusBarItem are separate pairs, so the bar and its items each carry
        /// their own section.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        SkinImageSection GetStatusBar();
        [MethodImpl(MethodImplOptions.InternalCall)]
        void SetStatusBar([In] ref SkinImageSection newVal);
        [MethodImpl(MethodImplOptions.InternalCall)]
        SkinImageSection GetStatusBarItem();
        [MethodImpl(MethodImplOptions.InternalCall)]
        void SetStatusBarItem([In] ref SkinImageSection newVal);
    }
}
