/*
 * Declares managed COM interop bindings for a native skinning library: one IUnknown interface,
 * four creatable coclass wrappers, several enumerations and several sequential-layout structures.
 * Every method is an extern call the runtime forwards to the native object, so no logic runs in
 * managed code and all state lives on the native side. SkinClass has the members that take a skin
 * file name, take window handles to apply or remove a skin, and raise events through a source
 * interface. SkinButtonClass, SkinFormClass and SkinFrameClass expose per-element settings as
 * Get/Set pairs that exchange the structures declared here. Those structures' field order and
 * packing fix the bytes native code reads, so changing them changes what the native object sees.
 */
namespace ACTIVESKINLib {


    /// <summary>
    /// These attributes make this a COM interface reached through IUnknown vtable slots rather than
    /// IDispatch, so calls bind by position: each method maps to the slot given by its place in
    /// this declaration. Reordering, inserting or removing a method shifts every later slot, so
    /// calls would land on a different native function. The GUID is the identity the runtime uses
    /// when asking the object for this interface.
    /// </summary>
    [System.Runtime.InteropServices.ComImportAttribute()]
    [System.Runtime.InteropServices.GuidAttribute("13DEC2BC-E177-408E-8661-33C03D2FC5CF")]
    [System.Runtime.InteropServices.InterfaceTypeAttribute(System.Runtime.InteropServices.ComInterfaceType.InterfaceIsIUnknown)]
    public interface ISkinWindow {
        
        /// <summary>
        /// GethWnd returns its value as the method result rather than through an out parameter. A
        /// failing HRESULT from the native side is turned into a managed exception, so callers
        /// never see a raw error code. The handle is carried as a 32-bit int in both directions.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        int GethWnd();

        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void SethWnd([System.Runtime.InteropServices.InAttribute()] int newVal);

        /// <summary>
        /// bQuick defaults to false, and C# compiles that default into each call site, so
        /// RemoveSkin() sends false. A change to the default here only reaches callers after they
        /// are recompiled.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void RemoveSkin([System.Runtime.InteropServices.InAttribute()] bool bQuick = false);

        /// <summary>
        /// The returned interface pointer arrives wrapped in a runtime callable wrapper typed as
        /// ISkinVisual. Captured and Focused are two independent Get/Set pairs, each holding its
        /// own ISkinVisual on the native object.
        /// </summary>
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        ISkinVisual GetCaptured();
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void SetCaptured([System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)] ISkinVisual newVal);
        
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        ISkinVisual GetFocused();
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void SetFocused([System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)] ISkinVisual newVal);
        
        /// <summary>
        /// CheckWindow takes a window handle as an int and returns a bool worked out on the native
        /// side. Like every member of this interface, it keeps its vtable slot through its position
        /// in the declaration, so it must stay here.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        bool CheckWindow([System.Runtime.InteropServices.InAttribute()] int hWnd);
    }

    /// <summary>
    /// Pack=1 with four byte fields gives a 4-byte structure with no padding, laid out Blue, Green,
    /// Red, Alpha from the lowest address. Read as a little-endian 32-bit integer, Alpha is the
    /// high byte and Blue the low byte: Blue=0x56, Green=0x34, Red=0x12, Alpha=0xFF reads as
    /// 0xFF123456. Reordering the fields changes which channel native code finds in each byte.
    /// </summary>
    [System.Runtime.InteropServices.StructLayoutAttribute(System.Runtime.InteropServices.LayoutKind.Sequential, Pack=1)]
    public struct SkinARGB {
        public byte Blue;
        public byte Green;
        public byte Red;
        public byte Alpha;
    }

    /// <summary>
    /// The values 0 and 1 are plain sequential values, not bit flags, so a SkinBlend selects
    /// exactly one mode and values are not meant to be combined.
    /// </summary>
    public enum SkinBlend {
        
        skOverwrite = 0,
        
        skAlphaBlend = 1,
    }

    /// <summary>
    /// Calling new SkinButtonClass() makes the runtime create the COM object registered under this
    /// class GUID, and each extern member is forwarded to it. With ClassInterfaceType.None no class
    /// interface is generated, so late-bound clients reach the members only through the interfaces
    /// the class implements.
    /// </summary>
    [System.Runtime.InteropServices.ComImportAttribute()]
    [System.Runtime.InteropServices.GuidAttribute("EC22770D-3343-4C56-8A8D-3E560475F655")]
    [System.Runtime.InteropServices.ClassInterfaceAttribute(System.Runtime.InteropServices.ClassInterfaceType.None)]
    [System.Runtime.InteropServices.TypeLibTypeAttribute(System.Runtime.InteropServices.TypeLibTypeFlags.FCanCreate)]
    public class SkinButtonClass : ISkinButton, SkinButton {
        
        /// <summary>
        /// Six Get/Set pairs follow, one for each appearance: Normal, Pressed, Default, Focused,
        /// Highlighted and Disabled. Each pair carries a whole SkinButtonState. The getters return
        /// the structure by value, so editing a field of the result changes only the managed copy.
        /// The change reaches the native object only when the edited structure is passed back
        /// through the matching setter.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern SkinButtonState GetNormal();
        
        /// <summary>
        /// The setter takes the structure by ref with the In attribute, so callers must pass a
        /// variable with ref even though In marks the value as input to the native object.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void SetNormal([System.Runtime.InteropServices.InAttribute()] ref SkinButtonState newVal);
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern SkinButtonState GetPressed();
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void SetPressed([System.Runtime.InteropServices.InAttribute()] ref SkinButtonState newVal);
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern SkinButtonState GetDefault();
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void SetDefault([System.Runtime.InteropServices.InAttribute()] ref SkinButtonState newVal);
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern SkinButtonState GetFocused();
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void SetFocused([System.Runtime.InteropServices.InAttribute()] ref SkinButtonState newVal);
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern SkinButtonState GetHighlighted();
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void SetHighlighted([System.Runtime.InteropServices.InAttribute()] ref SkinButtonState newVal);
        
        /// <summary>
        /// Disabled holds a whole SkinButtonState, while IsDisabled further down holds a single
        /// bool. They are separate properties with separate getters and setters, so editing one
        /// pair does not call the other.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern SkinButtonState GetDisabled();
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void SetDisabled([System.Runtime.InteropServices.InAttribute()] ref SkinButtonState newVal);
        
        /// <summary>
        /// The caption comes back as a BSTR. The marshaller converts it to a managed string and
        /// frees the native copy, so callers receive an ordinary string.
        /// </summary>
        [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern string GetCaption();
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void SetCaption([System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string newVal);
        
        /// <summary>
        /// This declaration hides object.GetType(). On a SkinButtonClass reference, GetType()
        /// returns the SkinButtonType stored in the native object, not a System.Type. To get the
        /// runtime type, call it through an object reference, for example
        /// ((object)button).GetType().
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern SkinButtonType GetType();
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void SetType([System.Runtime.InteropServices.InAttribute()] SkinButtonType newVal);
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern SkinLogFont GetFont();
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void SetFont([System.Runtime.InteropServices.InAttribute()] ref SkinLogFont newVal);
        
        /// <summary>
        /// AlphaBlend is a bool switch held by the native object, separate from the SkinBlend
        /// enumeration. Read it back through GetAlphaBlend rather than assuming the last value set.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern bool GetAlphaBlend();
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void SetAlphaBlend([System.Runtime.InteropServices.InAttribute()] bool newVal);
        
        /// <summary>
        /// OnClick, OnMouseIn and OnMouseOut each hold a SkinEvent, so one setter call replaces
        /// both its Animation and Sound strings at once.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern SkinEvent GetOnClick();
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void SetOnClick([System.Runtime.InteropServices.InAttribute()] ref SkinEvent newVal);
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern SkinEvent GetOnMouseIn();
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void SetOnMouseIn([System.Runtime.InteropServices.InAttribute()] ref SkinEvent newVal);
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern SkinEvent GetOnMouseOut();
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void SetOnMouseOut([System.Runtime.InteropServices.InAttribute()] ref SkinEvent newVal);
        
        /// <summary>
        /// hIcon, cx and cy are all passed as 32-bit ints. cx and cy default to 16 and, like every
        /// C# optional parameter, those defaults are compiled into each call site, so SetIcon(h)
        /// sends h, 16, 16.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void SetIcon([System.Runtime.InteropServices.InAttribute()] int hIcon, [System.Runtime.InteropServices.InAttribute()] int cx = 16, [System.Runtime.InteropServices.InAttribute()] int cy = 16);
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern bool GetIsDisabled();
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void SetIsDisabled([System.Runtime.InteropServices.InAttribute()] bool newVal);
    }

    /// <summary>
    /// Sequential layout with Pack=4 places Image, Transition and TextStyle in declaration order,
    /// with no member aligned past 4 bytes. Reordering the fields or changing the packing moves
    /// them to offsets native code does not expect.
    /// </summary>
    [System.Runtime.InteropServices.StructLayoutAttribute(System.Runtime.InteropServices.LayoutKind.Sequential, Pack=4)]
    public struct SkinButtonState {
        public SkinImageSection Image;
        public SkinTransitionKey Transition;
        public SkinTextStyle TextStyle;
    }

    /// <summary>
    /// These are sequential values 0 through 7 rather than flags, and SetType passes the number,
    /// not the name, to native code. Existing entries must keep their numbers.
    /// </summary>
    public enum SkinButtonType {
        
        skNoAction = 0,
        
        skClose = 1,
        
        skMaximize = 2,
        
        skRestore = 3,
        
        skMaximizeRestore = 4,
        
        skMinimize = 5,
        
        skHelp = 6,
        
        skSysMenu = 7,
    }

    /// <summary>
    /// This coclass wrapper is flagged in its type library as creatable and licensed.
    /// ComSourceInterfaces lists the event source interface as a null-separated string ended by a
    /// double null. The runtime uses that list to connect handlers added through _ISkinEvents_Event
    /// to the object's connection point. Each member carries a DispId so late-bound callers can
    /// reach it by number through IDispatch, which means those numbers must stay as written.
    /// </summary>
    [System.Runtime.InteropServices.ComImportAttribute()]
    [System.Runtime.InteropServices.GuidAttribute("0944D16C-D0F4-4389-982A-A085595A9EB3")]
    [System.Runtime.InteropServices.ClassInterfaceAttribute(System.Runtime.InteropServices.ClassInterfaceType.None)]
    [System.Runtime.InteropServices.TypeLibTypeAttribute(System.Runtime.InteropServices.TypeLibTypeFlags.FCanCreate | System.Runtime.InteropServices.TypeLibTypeFlags.FLicensed)]
    [System.Runtime.InteropServices.ComSourceInterfacesAttribute("ACTIVESKINLib._ISkinEvents\0\0")]
    public class SkinClass : ISkin, Skin, _ISkinEvents_Event {
        
        /// <summary>
        /// Empty, LoadSkin and SaveSkin return nothing to managed code. LoadSkin and SaveSkin send
        /// the file name as a BSTR. A failing HRESULT from any of them surfaces as a managed
        /// exception rather than a return value.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(1610743808)]
        public virtual extern void Empty();
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(1610743809)]
        public virtual extern void LoadSkin([System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string SkinFile);
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(1610743810)]
        public virtual extern void SaveSkin([System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string SkinFile);
        
        /// <summary>
        /// GetTemplates, GetImages and GetSounds each return a COM interface in a runtime callable
        /// wrapper. The wrapper keeps a reference to the native object until it is collected or
        /// released with Marshal.ReleaseComObject.
        /// </summary>
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(1610743811)]
        public virtual extern ISkinObject GetTemplates();
        
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(1610743812)]
        public virtual extern ISkinImages GetImages();
        
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(1610743813)]
        public virtual extern ISkinSounds GetSounds();
        
        /// <summary>
        /// ApplySkin, ApplySkinByName and ApplySkinByObject all take a window handle as a 32-bit
        /// int. ApplySkinByName adds a name sent as a BSTR.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(1610743814)]
        public virtual extern void ApplySkin(int hWndParent);
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(1610743815)]
        public virtual extern void ApplySkinByName(int hWnd, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string Name);
        
        /// <summary>
        /// pObjTemplate is typed as object and marshalled as a bare IUnknown, so the C# compiler
        /// accepts any reference here. Whether the object fits is decided only by the native side,
        /// and a mismatch appears as a runtime exception.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(1610743816)]
        public virtual extern void ApplySkinByObject(int hWnd, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.IUnknown)] object pObjTemplate);
        
        /// <summary>
        /// hWnd defaults to 0 and is compiled into each call site, so RemoveSkin() sends 0. The
        /// native object decides what a zero handle selects.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(1610743817)]
        public virtual extern void RemoveSkin([System.Runtime.InteropServices.InAttribute()] int hWnd = 0);
        
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(1610743818)]
        public virtual extern ISkinObject GetSkinnedWindow([System.Runtime.InteropServices.InAttribute()] int hWnd);
        
        /// <summary>
        /// Author, Description and Application are three BSTR string properties. Each getter
        /// returns a managed string converted from a BSTR, and each setter sends its value marked
        /// In.
        /// </summary>
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(1610743819)]
        public virtual extern string GetAuthor();
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(1610743820)]
        public virtual extern void SetAuthor([System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string newVal);
        
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(1610743821)]
        public virtual extern string GetDescription();
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(1610743822)]
        public virtual extern void SetDescription([System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string newVal);
        
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(1610743823)]
        public virtual extern string GetApplication();
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(1610743824)]
        public virtual extern void SetApplication([System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string newVal);
        
        /// <summary>
        /// StartAnimation takes a handle as an int and the animation name as a BSTR. The DispIds so
        /// far run consecutively up to this member's 1610743825, and the hidden members below start
        /// at 1610743828.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(1610743825)]
        public virtual extern void StartAnimation([System.Runtime.InteropServices.InAttribute()] int hWnd, [System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string AnimationName);
        
        /// <summary>
        /// The eight members from here to the end of the class all carry TypeLibFuncFlags.FHidden,
        /// which keeps them out of type-library browser listings while leaving them callable. Each
        /// takes one BSTR parameter and returns nothing. Their attribute order varies, which has no
        /// effect.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.TypeLibFuncAttribute(System.Runtime.InteropServices.TypeLibFuncFlags.FHidden)]
        [System.Runtime.InteropServices.DispIdAttribute(1610743828)]
        public virtual extern void __getwindowcolor([System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] string pVal);
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.TypeLibFuncAttribute(System.Runtime.InteropServices.TypeLibFuncFlags.FHidden)]
        [System.Runtime.InteropServices.DispIdAttribute(1610743829)]
        public virtual extern void __setwindowcolor([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string newVal);
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.TypeLibFuncAttribute(System.Runtime.InteropServices.TypeLibFuncFlags.FHidden)]
        [System.Runtime.InteropServices.DispIdAttribute(1610743830)]
        public virtual extern void __getwindowtextcolor([System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] string pVal);
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(1610743831)]
        [System.Runtime.InteropServices.TypeLibFuncAttribute(System.Runtime.InteropServices.TypeLibFuncFlags.FHidden)]
        public virtual extern void __setwindowtextcolor([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string newVal);
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.TypeLibFuncAttribute(System.Runtime.InteropServices.TypeLibFuncFlags.FHidden)]
        [System.Runtime.InteropServices.DispIdAttribute(1610743832)]
        public virtual extern void __getpanelcolor([System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] string pVal);
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.TypeLibFuncAttribute(System.Runtime.InteropServices.TypeLibFuncFlags.FHidden)]
        [System.Runtime.InteropServices.DispIdAttribute(1610743833)]
        public virtual extern void __setpanelcolor([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string newVal);
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.TypeLibFuncAttribute(System.Runtime.InteropServices.TypeLibFuncFlags.FHidden)]
        [System.Runtime.InteropServices.DispIdAttribute(1610743834)]
        public virtual extern void __getpaneltextcolor([System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] string pVal);
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(1610743835)]
        [System.Runtime.InteropServices.TypeLibFuncAttribute(System.Runtime.InteropServices.TypeLibFuncFlags.FHidden)]
        public virtual extern void __setpaneltextcolor([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string newVal);
    }

    /// <summary>
    /// skProperties, skChildren, skAnimation and skEvents are single-bit values that can be
    /// combined with |, for example skProperties | skEvents = 1 | 8 = 9. skCloneAll is -1, which in
    /// two's complement has every bit set, so it covers all four. The enum has no [Flags]
    /// attribute, so a combined value such as 9 formats as the number 9 rather than as a list of
    /// names.
    /// </summary>
    public enum SkinClone {
        
        skCloneAll = -1,
        
        skProperties = 1,
        
        skChildren = 2,
        
        skAnimation = 4,
        
        skEvents = 8,
    }

    /// <summary>
    /// These are plain sequential values 0 to 14, not bit flags, and each names one direction.
    /// ORing them gives another member rather than a combination: skLeft | skTop is 1 | 2 = 3,
    /// which is skRight.
    /// </summary>
    public enum SkinDirection {
        
        skNoDirection = 0,
        
        skLeft = 1,
        
        skTop = 2,
        
        skRight = 3,
        
        skBottom = 4,
        
        skTopLeft = 5,
        
        skTopRight = 6,
        
        skBottomLeft = 7,
        
        skBottomRight = 8,
        
        skInside = 9,
        
        skOutside = 10,
        
        skHorizontalIn = 11,
        
        skHorizontalOut = 12,
        
        skVerticalIn = 13,
        
        skVerticalOut = 14,
    }

    /// <summary>
    /// Both fields are marshalled as BSTRs, so each occupies one pointer-sized slot and the
    /// structure's size follows the platform's pointer size. A null managed string marshals as a
    /// null BSTR.
    /// </summary>
    [System.Runtime.InteropServices.StructLayoutAttribute(System.Runtime.InteropServices.LayoutKind.Sequential, Pack=4)]
    public struct SkinEvent {
        [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
        public string Animation;
        [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
        public string Sound;
    }

    /// <summary>
    /// This is another creatable coclass wrapper with no class interface. Its getters return
    /// structures by value and its setters take them by ref marked In.
    /// </summary>
    [System.Runtime.InteropServices.ComImportAttribute()]
    [System.Runtime.InteropServices.ClassInterfaceAttribute(System.Runtime.InteropServices.ClassInterfaceType.None)]
    [System.Runtime.InteropServices.GuidAttribute("3DCD2BC5-8489-48AE-891F-90C8B2F19F56")]
    [System.Runtime.InteropServices.TypeLibTypeAttribute(System.Runtime.InteropServices.TypeLibTypeFlags.FCanCreate)]
    public class SkinFormClass : ISkinForm, SkinForm {
        
        /// <summary>
        /// The active and inactive frames are separate SkinFormFrame values with four image
        /// sections each. Because the getter returns a copy, edit a returned frame and pass it back
        /// through the matching setter for the change to reach the native object.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern SkinFormFrame GetActiveFrame();
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void SetActiveFrame([System.Runtime.InteropServices.InAttribute()] ref SkinFormFrame newVal);
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern SkinFormFrame GetInactiveFrame();
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void SetInactiveFrame([System.Runtime.InteropServices.InAttribute()] ref SkinFormFrame newVal);
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern SkinMenuBar GetMenuBar();
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void SetMenuBar([System.Runtime.InteropServices.InAttribute()] ref SkinMenuBar newVal);
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern SkinPopupMenu GetPopupMenu();
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void SetPopupMenu([System.Runtime.InteropServices.InAttribute()] ref SkinPopupMenu newVal);
        
        /// <summary>
        /// Background, BackColor and Margins follow the same pattern as the frames: by-value get
        /// and by-ref set, using SkinImageRect, SkinRGB and SkinRect respectively.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern SkinImageRect GetBackground();
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void SetBackground([System.Runtime.InteropServices.InAttribute()] ref SkinImageRect newVal);
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern SkinRGB GetBackColor();
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void SetBackColor([System.Runtime.InteropServices.InAttribute()] ref SkinRGB newVal);
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern SkinRect GetMargins();
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void SetMargins([System.Runtime.InteropServices.InAttribute()] ref SkinRect newVal);
        
        /// <summary>
        /// OnActivate, OnDeactivate, OnMaximize and OnRestore each hold a SkinEvent, so one setter
        /// call replaces both its Animation and Sound strings together.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern SkinEvent GetOnActivate();
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void SetOnActivate([System.Runtime.InteropServices.InAttribute()] ref SkinEvent newVal);
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern SkinEvent GetOnDeactivate();
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void SetOnDeactivate([System.Runtime.InteropServices.InAttribute()] ref SkinEvent newVal);
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern SkinEvent GetOnMaximize();
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void SetOnMaximize([System.Runtime.InteropServices.InAttribute()] ref SkinEvent newVal);
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern SkinEvent GetOnRestore();
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void SetOnRestore([System.Runtime.InteropServices.InAttribute()] ref SkinEvent newVal);
        
        /// <summary>
        /// hMenu, x and y are each passed as 32-bit ints, and the method returns nothing. A failure
        /// reported by the native object surfaces as a managed exception.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void TrackPopupMenu([System.Runtime.InteropServices.InAttribute()] int hMenu, [System.Runtime.InteropServices.InAttribute()] int x, [System.Runtime.InteropServices.InAttribute()] int y);
    }

    /// <summary>
    /// The four fields are in the order left, right, top, bottom, which is not the left, top,
    /// right, bottom order common to rectangles. With sequential layout this order fixes each
    /// field's offset, so the fields must not be rearranged into the more familiar order.
    /// </summary>
    [System.Runtime.InteropServices.StructLayoutAttribute(System.Runtime.InteropServices.LayoutKind.Sequential, Pack=4)]
    public struct SkinFormFrame {
        public SkinImageSection left;
        public SkinImageSection right;
        public SkinImageSection top;
        public SkinImageSection bottom;
    }

    /// <summary>
    /// This creatable coclass wrapper has five Get/Set pairs: one image section, a caption colour,
    /// a caption image, a text style and a bool alpha-blend switch.
    /// </summary>
    [System.Runtime.InteropServices.ComImportAttribute()]
    [System.Runtime.InteropServices.GuidAttribute("52C01A76-19E2-4A50-AE8A-38FFBCCF9182")]
    [System.Runtime.InteropServices.ClassInterfaceAttribute(System.Runtime.InteropServices.ClassInterfaceType.None)]
    [System.Runtime.InteropServices.TypeLibTypeAttribute(System.Runtime.InteropServices.TypeLibTypeFlags.FCanCreate)]
    public class SkinFrameClass : ISkinFrame, SkinFrame {
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern SkinImageSection GetFrame();
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void SetFrame([System.Runtime.InteropServices.InAttribute()] ref SkinImageSection newVal);
        
        /// <summary>
        /// The caption colour travels as the 4-byte SkinARGB, so its Blue, Green, Red, Alpha byte
        /// order applies. For example, Red=255 and Alpha=255 with Blue and Green at 0 is sent as
        /// the bytes 00 00 FF FF.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern SkinARGB GetCaptionColor();
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void SetCaptionColor([System.Runtime.InteropServices.InAttribute()] ref SkinARGB newVal);
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern SkinImageSection GetCaptionImage();
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void SetCaptionImage([System.Runtime.InteropServices.InAttribute()] ref SkinImageSection newVal);
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern SkinTextStyle GetTextStyle();
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void SetTextStyle([System.Runtime.InteropServices.InAttribute()] ref SkinTextStyle newVal);
        
        /// <summary>
        /// The alpha-blend value is a bool sent marked In and held by the native object. Read it
        /// back through GetAlphaBlend rather than keeping a managed copy that could fall out of
        /// step.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern bool GetAlphaBlend();
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void SetAlphaBlend([System.Runtime.InteropServices.InAttribute()] bool newVal);
    }
}
