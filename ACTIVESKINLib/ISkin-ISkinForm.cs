/*
 * Declares managed views of COM interfaces so that .NET code can drive a native skinning
 * component. ISkin loads, saves and applies skins to windows and hands out template, image and
 * sound objects, ISkinAnimation edits named animations built from keys, ISkinButton and ISkinForm
 * read and write per-control settings, and every ISkinFireEvents method takes an ISkinObject
 * source. No method has a managed body. The runtime forwards each call to the native object
 * through its vtable, so the order of the slots must match the native interface exactly. No method
 * sets PreserveSig, so a failing HRESULT surfaces as an exception, and each C# return value is the
 * native out-retval parameter.
 */
namespace ACTIVESKINLib {
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    /// <summary>
    /// Dual interface, so it is reached two ways: the runtime calls it through the vtable, while
    /// late-bound clients go through IDispatch by DispId. Both the member order and every DispId
    /// must match the type library. The Guid is the IID the runtime passes to QueryInterface when
    /// an RCW is cast to ISkin. If the native object does not answer to it, the cast throws
    /// InvalidCastException.
    /// </summary>
    [ComImport(), Guid("750FC67C-0311-4391-9864-A2EFED49BD28"), InterfaceType(ComInterfaceType.InterfaceIsDual), TypeLibType((TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable))]
    public interface ISkin {
        [DispId(0x60020000), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void Empty();
        /// <summary>
        /// SkinFile is marshalled as a BSTR that the runtime allocates for the duration of the call
        /// and frees afterwards. A null string reaches the native side as a null BSTR.
        /// </summary>
        [DispId(0x60020001), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void LoadSkin([In, MarshalAs(UnmanagedType.BStr)] string SkinFile);
        [DispId(0x60020002), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void SaveSkin([In, MarshalAs(UnmanagedType.BStr)] string SkinFile);
        /// <summary>
        /// Natively this is an out-retval interface pointer. The runtime wraps it in a runtime
        /// callable wrapper that holds a COM reference until it is collected or released with
        /// Marshal.ReleaseComObject. A failing HRESULT throws before any wrapper is made.
        /// </summary>
        [DispId(0x60020003), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)] [return: MarshalAs(UnmanagedType.Interface)]
        ISkinObject GetTemplates();
        [DispId(0x60020004), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)] [return: MarshalAs(UnmanagedType.Interface)]
        ISkinImages GetImages();
        [DispId(0x60020005), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)] [return: MarshalAs(UnmanagedType.Interface)]
        ISkinSounds GetSounds();
        /// <summary>
        /// Window handles travel as a 32-bit int. A caller holding an IntPtr must convert it, and
        /// IntPtr.ToInt32 throws OverflowException in a 64-bit process when the value does not fit.
        /// </summary>
        [DispId(0x60020006), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void ApplySkin(int hWndParent);
        [DispId(0x60020007), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void ApplySkinByName(int hWnd, [MarshalAs(UnmanagedType.BStr)] string Name);
        /// <summary>
        /// pObjTemplate is typed object and marshalled as IUnknown, so no particular interface is
        /// checked on the managed side. An RCW, such as the ISkinObject from GetTemplates or
        /// GetSkinnedWindow, passes its underlying pointer, while a plain managed object gets a COM
        /// callable wrapper.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(0x60020008)]
        void ApplySkinByObject(int hWnd, [MarshalAs(UnmanagedType.IUnknown)] object pObjTemplate);
        /// <summary>
        /// The default is applied at the call site: a C# call RemoveSkin() compiles to
        /// RemoveSkin(0). Changing the default here therefore reaches only callers that are
        /// recompiled.
        /// </summary>
        [DispId(0x60020009), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void RemoveSkin([In, Optional, DefaultParameterValue(0)] int hWnd);
        [DispId(0x6002000a), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)] [return: MarshalAs(UnmanagedType.Interface)]
        ISkinObject GetSkinnedWindow([In] int hWnd);
        /// <summary>
        /// The returned BSTR is converted into a new managed string, and the marshaller frees the
        /// native BSTR with SysFreeString.
        /// </summary>
        [DispId(0x6002000b), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)] [return: MarshalAs(UnmanagedType.BStr)]
        string GetAuthor();
        /// <summary>
        /// Author, Description and Application are each a Get/Set method pair rather than a C#
        /// property. Each accessor owns its own vtable slot and DispId, so neither half of a pair
        /// may be moved or dropped.
        /// </summary>
        [DispId(0x6002000c), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void SetAuthor([In, MarshalAs(UnmanagedType.BStr)] string newVal);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(0x6002000d)] [return: MarshalAs(UnmanagedType.BStr)]
        string GetDescription();
        [DispId(0x6002000e), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void SetDescription([In, MarshalAs(UnmanagedType.BStr)] string newVal);
        [DispId(0x6002000f), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)] [return: MarshalAs(UnmanagedType.BStr)]
        string GetApplication();
        [DispId(0x60020010), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void SetApplication([In, MarshalAs(UnmanagedType.BStr)] string newVal);
        /// <summary>
        /// Picks the animation by window and by name, whereas ISkinAnimation.StartAnimation picks
        /// one by index. The two are separate methods on separate vtables, so sharing a name causes
        /// no clash.
        /// </summary>
        [DispId(0x60020011), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void StartAnimation([In] int hWnd, [In, MarshalAs(UnmanagedType.BStr)] string AnimationName);
        /// <summary>
        /// TypeLibFunc FHidden keeps this member out of browsers and
        /// IntelliSense. It still owns a vtable slot and a DispId, so it must stay in this position
        /// even if nothing calls it. The DispIds skip from 0x60020011 to 0x60020014; they come from
        /// the type library and are not renumbered by position.
        /// </summary>
        [DispId(0x60020014), TypeLibFunc(TypeLibFuncFlags.FHidden), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void __getwindowcolor([MarshalAs(UnmanagedType.BStr)] string pVal);
        [TypeLibFunc(TypeLibFuncFlags.FHidden), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(0x60020015)]
        void __setwindowcolor([MarshalAs(UnmanagedType.BStr)] string newVal);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(0x60020016), TypeLibFunc(TypeLibFuncFlags.FHidden)]
        void __getwindowtextcolor([MarshalAs(UnmanagedType.BStr)] string pVal);
        [DispId(0x60020017), TypeLibFunc(TypeLibFuncFlags.FHidden), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void __setwindowtextcolor([MarshalAs(UnmanagedType.BStr)] string newVal);
        [DispId(0x60020018), TypeLibFunc(TypeLibFuncFlags.FHidden), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void __getpanelcolor([MarshalAs(UnmanagedType.BStr)] string pVal);
        [TypeLibFunc(TypeLibFuncFlags.FHidden), DispId(0x60020019), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void __setpanelcolor([MarshalAs(UnmanagedType.BStr)] string newVal);
        [DispId(0x6002001a), TypeLibFunc(TypeLibFuncFlags.FHidden), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void __getpaneltextcolor([MarshalAs(UnmanagedType.BStr)] string pVal);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(0x6002001b), TypeLibFunc(TypeLibFuncFlags.FHidden)]
        void __setpaneltextcolor([MarshalAs(UnmanagedType.BStr)] string newVal);
    }

    /// <summary>
    /// IUnknown-only interface: it has no IDispatch side and no DispIds. Every member is reached
    /// purely by its vtable slot, in the order declared below.
    /// </summary>
    [ComImport(), InterfaceType(ComInterfaceType.InterfaceIsIUnknown), Guid("E8AA7229-3C9E-45EE-80C3-3C3D415EB5BC")]
    public interface ISkinAnimation {
        /// <summary>
        /// The native form is HRESULT GetAnimationCount(int* retval). The runtime passes a local
        /// int, checks the HRESULT and returns the local. For example, S_OK with 3 written back
        /// returns 3, while a failing HRESULT throws and returns nothing.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        int GetAnimationCount();
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)] [return: MarshalAs(UnmanagedType.BStr)]
        string GetAnimationName([In] int AnimIndex);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void SetAnimationName([In] int AnimIndex, [In, MarshalAs(UnmanagedType.BStr)] string newVal);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void AddAnimation([In, MarshalAs(UnmanagedType.BStr)] string AnimationName);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void DeleteAnimation([In] int Index);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        int GetKeyCount([In] int AnimIndex);
        /// <summary>
        /// Two indexes select a key: AnimIndex picks the animation and KeyIndex picks the key
        /// inside it. GetKeyCount(AnimIndex) reports how many keys that animation holds.
        /// </summary>
        [return: MarshalAs(UnmanagedType.Interface)] [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        ISkinObject GetKeyObject([In] int AnimIndex, [In] int KeyIndex);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void SetKeyObject([In] int AnimIndex, [In] int KeyIndex, [In, MarshalAs(UnmanagedType.Interface)] ISkinObject Key);
        /// <summary>
        /// Returns the transition struct by value. Natively it is an out-retval pointer to a
        /// struct, which the runtime fills and hands back as the C# return value.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        SkinTransitionKey GetKey([In] int AnimIndex, [In] int KeyIndex);
        /// <summary>
        /// The struct goes by reference, so the native side receives a pointer to it, matching a
        /// pointer-to-struct parameter. [In] marks the data as input to the call.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void SetKey([In] int AnimIndex, [In] int KeyIndex, [In] ref SkinTransitionKey Key);
        /// <summary>
        /// Adds a key in one call carrying both the key object and its transition. SetKeyObject and
        /// SetKey write the same two parts of an existing key separately.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void AddKey([In] int AnimIndex, [In, MarshalAs(UnmanagedType.Interface)] ISkinObject Key, [In] ref SkinTransitionKey Transition);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void DeleteKey([In] int AnimIndex, [In] int KeyIndex);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void StartAnimation([In] int AnimIndex);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void StopAnimation();
    }

    /// <summary>
    /// IUnknown-only interface holding one skinned button's settings as Get/Set pairs, with no
    /// IDispatch access. The six state slots all carry a SkinButtonState, and the three event slots
    /// carry a SkinEvent.
    /// </summary>
    [ComImport(), Guid("0DE7B785-523B-4F72-A1A7-82C522DE7ECA"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface ISkinButton {
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        SkinButtonState GetNormal();
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void SetNormal([In] ref SkinButtonState newVal);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        SkinButtonState GetPressed();
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void SetPressed([In] ref SkinButtonState newVal);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        SkinButtonState GetDefault();
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void SetDefault([In] ref SkinButtonState newVal);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        SkinButtonState GetFocused();
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void SetFocused([In] ref SkinButtonState newVal);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        SkinButtonState GetHighlighted();
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void SetHighlighted([In] ref SkinButtonState newVal);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        SkinButtonState GetDisabled();
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void SetDisabled([In] ref SkinButtonState newVal);
        [return: MarshalAs(UnmanagedType.BStr)] [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        string GetCaption();
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void SetCaption([In, MarshalAs(UnmanagedType.BStr)] string newVal);
        /// <summary>
        /// This member hides object.GetType for references typed as ISkinButton, so
        /// button.GetType() calls the native method and returns a SkinButtonType. To get the
        /// runtime Type, cast the reference to object first.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        SkinButtonType GetType();
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void SetType([In] SkinButtonType newVal);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        SkinLogFont GetFont();
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void SetFont([In] ref SkinLogFont newVal);
        /// <summary>
        /// With no MarshalAs, a bool in a COM interface method marshals as a two-byte VARIANT_BOOL,
        /// where VARIANT_TRUE is -1 and false is 0.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        bool GetAlphaBlend();
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void SetAlphaBlend([In] bool newVal);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        SkinEvent GetOnClick();
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void SetOnClick([In] ref SkinEvent newVal);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        SkinEvent GetOnMouseIn();
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void SetOnMouseIn([In] ref SkinEvent newVal);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        SkinEvent GetOnMouseOut();
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void SetOnMouseOut([In] ref SkinEvent newVal);
        /// <summary>
        /// cx and cy both default to 0x10 (16) at the call site, so SetIcon(h) compiles as
        /// SetIcon(h, 16, 16). hIcon is narrowed to int in the same way as the window handles.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void SetIcon([In] int hIcon, [In, Optional, DefaultParameterValue(0x10)] int cx, [In, DefaultParameterValue(0x10), Optional] int cy);
        /// <summary>
        /// A plain bool flag, distinct from GetDisabled/SetDisabled, which carry a whole
        /// SkinButtonState.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        bool GetIsDisabled();
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void SetIsDisabled([In] bool newVal);
    }

    /// <summary>
    /// Every method takes the ISkinObject the event concerns as Source. Each interface-typed
    /// argument is passed as an interface pointer: for an RCW, the runtime queries the wrapped
    /// object for that interface, and a managed implementation is exposed through a COM callable
    /// wrapper.
    /// </summary>
    [ComImport(), Guid("358F246B-3A71-481B-8CEC-0DA1E9038BC1"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface ISkinFireEvents {
        /// <summary>
        /// The general entry point: the event is named by EventName and its data travels in a
        /// SkinEvent passed by reference. The specific Fire methods below carry fixed payloads
        /// instead.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void FireEvent([In, MarshalAs(UnmanagedType.Interface)] ISkinObject Source, [In, MarshalAs(UnmanagedType.BStr)] string EventName, [In] ref SkinEvent pEvent);
        /// <summary>
        /// Image goes as an interface pointer, and ImageX and ImageY as plain ints. Nothing on this
        /// side limits their range.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void FireRender([In, MarshalAs(UnmanagedType.Interface)] ISkinObject Source, [In, MarshalAs(UnmanagedType.Interface)] SkinImage Image, [In] int ImageX, [In] int ImageY);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void FireClick([In, MarshalAs(UnmanagedType.Interface)] ISkinObject Source);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void FireDblClick([In, MarshalAs(UnmanagedType.Interface)] ISkinObject Source);
        /// <summary>
        /// SkinMouse is an enum, so it marshals as its underlying integer type; x and y follow as
        /// ints. FireMouseUp has the same shape.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void FireMouseDown([In, MarshalAs(UnmanagedType.Interface)] ISkinObject Source, [In] SkinMouse Button, [In] int x, [In] int y);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void FireMouseUp([In, MarshalAs(UnmanagedType.Interface)] ISkinObject Source, [In] SkinMouse Button, [In] int x, [In] int y);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void FireMouseIn([In, MarshalAs(UnmanagedType.Interface)] ISkinObject Source);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void FireMouseOut([In, MarshalAs(UnmanagedType.Interface)] ISkinObject Source);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void FireMouseMove([In, MarshalAs(UnmanagedType.Interface)] ISkinObject Source, [In] int x, [In] int y);
        /// <summary>
        /// FireScroll and FireScrollTrack share one signature, differing only in vtable slot, so
        /// swapping their order would silently route each call to the other method.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void FireScroll([In, MarshalAs(UnmanagedType.Interface)] ISkinObject Source, [In] int NewPos);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void FireScrollTrack([In, MarshalAs(UnmanagedType.Interface)] ISkinObject Source, [In] int NewPos);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void FireTimer([In, MarshalAs(UnmanagedType.Interface)] ISkinObject Source, [In] int PassedTime);
    }

    /// <summary>
    /// IUnknown-only interface holding a skinned form's frame, menu, background, colour, margin and
    /// event settings as Get/Set pairs in vtable order. The active and inactive frames are two
    /// separate SkinFormFrame values, each with its own accessor pair.
    /// </summary>
    [ComImport(), Guid("71FFA107-492E-4F12-98AE-92F33D558D15"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface ISkinForm {
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        SkinFormFrame GetActiveFrame();
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void SetActiveFrame([In] ref SkinFormFrame newVal);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        SkinFormFrame GetInactiveFrame();
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void SetInactiveFrame([In] ref SkinFormFrame newVal);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        SkinMenuBar GetMenuBar();
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void SetMenuBar([In] ref SkinMenuBar newVal);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        SkinPopupMenu GetPopupMenu();
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void SetPopupMenu([In] ref SkinPopupMenu newVal);
        /// <summary>
        /// The background and its colour are set through separate pairs, SkinImageRect and SkinRGB,
        /// so one can be changed without the other.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        SkinImageRect GetBackground();
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void SetBackground([In] ref SkinImageRect newVal);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        SkinRGB GetBackColor();
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void SetBackColor([In] ref SkinRGB newVal);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        SkinRect GetMargins();
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void SetMargins([In] ref SkinRect newVal);
        /// <summary>
        /// The four form event slots each hold a SkinEvent, the same type ISkinButton uses for its
        /// click and mouse events and FireEvent takes.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        SkinEvent GetOnActivate();
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void SetOnActivate([In] ref SkinEvent newVal);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        SkinEvent GetOnDeactivate();
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void SetOnDeactivate([In] ref SkinEvent newVal);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        SkinEvent GetOnMaximize();
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void SetOnMaximize([In] ref SkinEvent newVal);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        SkinEvent GetOnRestore();
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void SetOnRestore([In] ref SkinEvent newVal);
        /// <summary>
        /// hMenu is narrowed to int in the same way as hWnd. x and y are plain ints passed
        /// unchanged to the native side.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void TrackPopupMenu([In] int hMenu, [In] int x, [In] int y);
    }
}
