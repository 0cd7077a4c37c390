/*
 * Declares managed views of seven native COM interfaces through which .NET code reads and writes
 * the settings of skin objects. ISkinVisual also carries layout, input, hit-testing and painting
 * calls. No interface is implemented here: each is imported, and the runtime sends every call
 * through the native object's vtable in declaration order. Each setting is a Get/Set method pair
 * rather than a C# property. A Set call changes only the native object's state, and the matching
 * Get reads it back, so no state is held on the managed side. A failing HRESULT from any call
 * surfaces as a managed exception.
 */
namespace ACTIVESKINLib
{
    using System;

    /// <summary>
    /// ComImport with a Guid means casting a COM object to this interface runs QueryInterface with
    /// that IID, and the cast throws InvalidCastException if the object lacks it.
    /// InterfaceIsIUnknown means the methods below start right after the three IUnknown slots.
    /// Their order is therefore the vtable layout, so inserting, removing or reordering any
    /// declaration shifts every later slot and calls the wrong native method.
    /// </summary>
    [System.Runtime.InteropServices.ComImportAttribute()]
    [System.Runtime.InteropServices.InterfaceTypeAttribute(System.Runtime.InteropServices.ComInterfaceType.InterfaceIsIUnknown)]
    [System.Runtime.InteropServices.GuidAttribute("AB239F28-F8AD-4C96-94D8-4611D553D269")]
    public interface ISkinPlasma
    {
        
        /// <summary>
        /// InternalCall marks that the method has no managed body and the runtime supplies the
        /// call. Without PreserveSig, the native HRESULT is hidden: a failing code is thrown as an
        /// exception, and the native out parameter becomes this return value. The layout of
        /// SkinARGB must match the native struct exactly for the value to read correctly.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        SkinARGB GetColorA();
        
        /// <summary>
        /// The ref passes the address of the caller's variable, and the In attribute marks it as
        /// input only. Because ref needs an assignable variable, a property value or a constructor
        /// expression must first be copied into a local before this call. The same rule applies to
        /// every [In] ref setter in this file.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void SetColorA([System.Runtime.InteropServices.InAttribute()] ref SkinARGB newVal);
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        SkinARGB GetColorB();
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void SetColorB([System.Runtime.InteropServices.InAttribute()] ref SkinARGB newVal);
        
        /// <summary>
        /// The four channel settings (horizontal, vertical and the two diagonals) share one
        /// SkinPlasmaChannel type and the same get-then-set slot pairing. Each pair fills two
        /// consecutive vtable slots, so the pairs must keep this order.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        SkinPlasmaChannel GetHorizontal();
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void SetHorizontal([System.Runtime.InteropServices.InAttribute()] ref SkinPlasmaChannel newVal);
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        SkinPlasmaChannel GetVertical();
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void SetVertical([System.Runtime.InteropServices.InAttribute()] ref SkinPlasmaChannel newVal);
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        SkinPlasmaChannel GetDiagonalA();
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void SetDiagonalA([System.Runtime.InteropServices.InAttribute()] ref SkinPlasmaChannel newVal);
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        SkinPlasmaChannel GetDiagonalB();
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void SetDiagonalB([System.Runtime.InteropServices.InAttribute()] ref SkinPlasmaChannel newVal);
        
        /// <summary>
        /// Under COM interop a bool crosses as a VARIANT_BOOL by default (two bytes, with all bits
        /// set meaning true), not as a four-byte Win32 BOOL. Adding a different MarshalAs here
        /// would misread the native value.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        bool GetAlphaBlend();
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void SetAlphaBlend([System.Runtime.InteropServices.InAttribute()] bool newVal);
    }

    /// <summary>
    /// Holds seven get/set pairs of SkinRadioState, one per visual state, followed by a type, a
    /// caption and two boolean flags. The Guid identifies this interface to QueryInterface, and the
    /// declaration order fixes the vtable slots, as for the other imported interfaces.
    /// </summary>
    [System.Runtime.InteropServices.ComImportAttribute()]
    [System.Runtime.InteropServices.InterfaceTypeAttribute(System.Runtime.InteropServices.ComInterfaceType.InterfaceIsIUnknown)]
    [System.Runtime.InteropServices.GuidAttribute("1DCF562C-3485-4BBC-8079-0AD4541529DF")]
    public interface ISkinRadio
    {
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        SkinRadioState GetNormal();
        
        /// <summary>
        /// This parameter is named pVal where the other setters use newVal. COM binding goes only
        /// by slot position and parameter types, so the name has no effect on the call.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void SetNormal([System.Runtime.InteropServices.InAttribute()] ref SkinRadioState pVal);
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        SkinRadioState GetSelected();
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void SetSelected([System.Runtime.InteropServices.InAttribute()] ref SkinRadioState pVal);
        
        /// <summary>
        /// The greyed and highlighted variants each come in a normal and a selected form. Every
        /// form is a separate slot pair, so a caller must set each of them on its own; one call
        /// does not fill another.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        SkinRadioState GetGreyedNormal();
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void SetGreyedNormal([System.Runtime.InteropServices.InAttribute()] ref SkinRadioState pVal);
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        SkinRadioState GetGreyedSelected();
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void SetGreyedSelected([System.Runtime.InteropServices.InAttribute()] ref SkinRadioState pVal);
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        SkinRadioState GetHighlightedNormal();
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void SetHighlightedNormal([System.Runtime.InteropServices.InAttribute()] ref SkinRadioState pVal);
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        SkinRadioState GetHighlightedSelected();
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void SetHighlightedSelected([System.Runtime.InteropServices.InAttribute()] ref SkinRadioState pVal);
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        SkinRadioState GetDisabled();
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void SetDisabled([System.Runtime.InteropServices.InAttribute()] ref SkinRadioState pVal);
        
        /// <summary>
        /// This GetType hides object.GetType when called through an ISkinRadio reference, and
        /// returns a SkinRadioType rather than a System.Type. To get the runtime type of the
        /// wrapper, cast it to object first.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        SkinRadioType GetType();
        
        /// <summary>
        /// The enum is passed by value as its underlying integer, so a value outside the declared
        /// members still crosses unchanged. Any check on it happens only on the native side.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void SetType([System.Runtime.InteropServices.InAttribute()] SkinRadioType newVal);
        
        /// <summary>
        /// The return BSTR is copied into a new managed string, and the runtime then frees the
        /// native BSTR. A null BSTR comes back as a null string, not an empty one.
        /// </summary>
        [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)]
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        string GetCaption();
        
        /// <summary>
        /// For this call the runtime allocates a BSTR from the managed string and frees it when the
        /// call returns, so the native side must copy the text if it keeps it. Passing null sends a
        /// null BSTR.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void SetCaption([System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] string newVal);
        
        /// <summary>
        /// IsDisabled and IsChecked are plain flags, kept apart from the state records above. Like
        /// every bool in these interfaces, they cross as VARIANT_BOOL.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        bool GetIsDisabled();
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void SetIsDisabled([System.Runtime.InteropServices.InAttribute()] bool newVal);
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        bool GetIsChecked();
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void SetIsChecked([System.Runtime.InteropServices.InAttribute()] bool newVal);
    }

    /// <summary>
    /// Pairs four SkinScrollBarState records with a scroll type and five 32-bit integer settings.
    /// The declaration enforces no relationship among Min, Max, Page, Line and Position, so values
    /// that conflict with each other reach the native object unchanged.
    /// </summary>
    [System.Runtime.InteropServices.ComImportAttribute()]
    [System.Runtime.InteropServices.InterfaceTypeAttribute(System.Runtime.InteropServices.ComInterfaceType.InterfaceIsIUnknown)]
    [System.Runtime.InteropServices.GuidAttribute("EFDDE869-6050-46BE-98A7-D81242B5A666")]
    public interface ISkinScrollBar
    {
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        SkinScrollBarState GetNormal();
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void SetNormal([System.Runtime.InteropServices.InAttribute()] ref SkinScrollBarState newVal);
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        SkinScrollBarState GetPressed();
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void SetPressed([System.Runtime.InteropServices.InAttribute()] ref SkinScrollBarState newVal);
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        SkinScrollBarState GetHighlighted();
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void SetHighlighted([System.Runtime.InteropServices.InAttribute()] ref SkinScrollBarState newVal);
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        SkinScrollBarState GetDisabled();
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void SetDisabled([System.Runtime.InteropServices.InAttribute()] ref SkinScrollBarState newVal);
        
        /// <summary>
        /// As in ISkinRadio, this hides object.GetType for calls made through this interface, and
        /// returns the scroll type enum instead.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        SkinScrollType GetType();
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void SetType([System.Runtime.InteropServices.InAttribute()] SkinScrollType newVal);
        
        /// <summary>
        /// A C# int is a 32-bit signed value, so the native slot must take a 32-bit integer. The
        /// same holds for Max, Page, Line and Position below.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        int GetMin();
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void SetMin([System.Runtime.InteropServices.InAttribute()] int newVal);
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        int GetMax();
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void SetMax([System.Runtime.InteropServices.InAttribute()] int newVal);
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        int GetPage();
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void SetPage([System.Runtime.InteropServices.InAttribute()] int newVal);
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        int GetLine();
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void SetLine([System.Runtime.InteropServices.InAttribute()] int newVal);
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        int GetPosition();
        
        /// <summary>
        /// Only the integer crosses here: each call sets the value alone, and no other setting is
        /// passed along with it.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void SetPosition([System.Runtime.InteropServices.InAttribute()] int newVal);
    }

    /// <summary>
    /// Manages a native collection of sounds. Entries are addressed by integer index for reading
    /// names, renaming and deleting, and by name for playback. A file path is used for loading.
    /// Sounds can be switched on or off as a whole.
    /// </summary>
    [System.Runtime.InteropServices.ComImportAttribute()]
    [System.Runtime.InteropServices.InterfaceTypeAttribute(System.Runtime.InteropServices.ComInterfaceType.InterfaceIsIUnknown)]
    [System.Runtime.InteropServices.GuidAttribute("9A94FEFA-FB88-4035-A82E-2558453E9CA7")]
    public interface ISkinSounds
    {
        
        /// <summary>
        /// Returns only a count. The index arguments below are passed to the native side without
        /// any managed bounds check, and an index the native code rejects with a failing HRESULT
        /// comes back as an exception.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        int GetSoundCount();
        
        [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)]
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        string GetSoundName([System.Runtime.InteropServices.InAttribute()] int Index);
        
        /// <summary>
        /// The index and the new name cross in that order, and the name travels as a temporary BSTR
        /// that is freed after the call.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void SetSoundName([System.Runtime.InteropServices.InAttribute()] int Index, [System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] string newVal);
        
        /// <summary>
        /// The full path is marshaled as a BSTR, and any failure to open or decode the file
        /// surfaces only as an exception from a failing HRESULT. No result is returned to say which
        /// index the new sound received.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void LoadSound([System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] string FullFileName);
        
        /// <summary>
        /// Returns nothing, so a caller that needs the remaining entries must query GetSoundCount
        /// and the names again.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void DeleteSound([System.Runtime.InteropServices.InAttribute()] int Index);
        
        /// <summary>
        /// Selects the sound by its name string rather than by index, so the name passed must match
        /// one held by the native collection.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void PlaySound([System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] string Name);
        
        /// <summary>
        /// Only a setter exists for this switch, so managed code cannot read the current on or off
        /// state through this interface. A caller that needs it must track the last value it
        /// passed.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void EnableSounds([System.Runtime.InteropServices.InAttribute()] bool newVal);
    }

    /// <summary>
    /// Holds a static element's caption, font, text style, background image section, background
    /// color, type and alpha-blend flag. It also holds four SkinEvent records for mouse down, up,
    /// in and out, each exposed as a get/set slot pair in this fixed order.
    /// </summary>
    [System.Runtime.InteropServices.ComImportAttribute()]
    [System.Runtime.InteropServices.InterfaceTypeAttribute(System.Runtime.InteropServices.ComInterfaceType.InterfaceIsIUnknown)]
    [System.Runtime.InteropServices.GuidAttribute("8ED42B58-BDE7-4A08-BD2E-0B7B02159E90")]
    public interface ISkinStatic
    {
        
        [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)]
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        string GetCaption();
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void SetCaption([System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] string newVal);
        
        /// <summary>
        /// SkinLogFont is returned through the hidden retval slot and passed back by reference. Its
        /// managed layout must match the native font structure field for field, or both calls will
        /// misread it.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        SkinLogFont GetFont();
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void SetFont([System.Runtime.InteropServices.InAttribute()] ref SkinLogFont newVal);
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        SkinTextStyle GetTextStyle();
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void SetTextStyle([System.Runtime.InteropServices.InAttribute()] ref SkinTextStyle newVal);
        
        /// <summary>
        /// The background is a SkinImageSection value, while the back color is a separate SkinARGB.
        /// Setting one does not go through the other's slot.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        SkinImageSection GetBackground();
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void SetBackground([System.Runtime.InteropServices.InAttribute()] ref SkinImageSection newVal);
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        SkinARGB GetBackColor();
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void SetBackColor([System.Runtime.InteropServices.InAttribute()] ref SkinARGB newVal);
        
        /// <summary>
        /// This hides object.GetType for ISkinStatic references as well, returning SkinStaticType.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        SkinStaticType GetType();
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void SetType([System.Runtime.InteropServices.InAttribute()] SkinStaticType newVal);
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        bool GetAlphaBlend();
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void SetAlphaBlend([System.Runtime.InteropServices.InAttribute()] bool newVal);
        
        /// <summary>
        /// Each mouse event setting is a whole SkinEvent value. Replacing one of them means
        /// building the full value and passing it by reference, and each of the four events has its
        /// own independent slot pair.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        SkinEvent GetOnMouseDown();
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void SetOnMouseDown([System.Runtime.InteropServices.InAttribute()] ref SkinEvent newVal);
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        SkinEvent GetOnMouseUp();
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void SetOnMouseUp([System.Runtime.InteropServices.InAttribute()] ref SkinEvent newVal);
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        SkinEvent GetOnMouseIn();
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void SetOnMouseIn([System.Runtime.InteropServices.InAttribute()] ref SkinEvent newVal);
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        SkinEvent GetOnMouseOut();
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void SetOnMouseOut([System.Runtime.InteropServices.InAttribute()] ref SkinEvent newVal);
    }

    /// <summary>
    /// Reuses SkinButtonState for five tab states: normal, pressed, focused, highlighted and
    /// disabled. It adds a frame image section and an alpha-blend flag. The slot order follows the
    /// declaration, as with every interface here.
    /// </summary>
    [System.Runtime.InteropServices.ComImportAttribute()]
    [System.Runtime.InteropServices.InterfaceTypeAttribute(System.Runtime.InteropServices.ComInterfaceType.InterfaceIsIUnknown)]
    [System.Runtime.InteropServices.GuidAttribute("7A05A7E2-D1A7-4735-ABFE-F21C70AED084")]
    public interface ISkinTab
    {
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        SkinButtonState GetNormal();
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void SetNormal([System.Runtime.InteropServices.InAttribute()] ref SkinButtonState newVal);
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        SkinButtonState GetPressed();
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void SetPressed([System.Runtime.InteropServices.InAttribute()] ref SkinButtonState newVal);
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        SkinButtonState GetFocused();
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void SetFocused([System.Runtime.InteropServices.InAttribute()] ref SkinButtonState newVal);
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        SkinButtonState GetHighlighted();
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void SetHighlighted([System.Runtime.InteropServices.InAttribute()] ref SkinButtonState newVal);
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        SkinButtonState GetDisabled();
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void SetDisabled([System.Runtime.InteropServices.InAttribute()] ref SkinButtonState newVal);
        
        /// <summary>
        /// The frame is a SkinImageSection, the same type ISkinStatic uses for its background,
        /// passed by reference on set and returned by value on get.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        SkinImageSection GetFrame();
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void SetFrame([System.Runtime.InteropServices.InAttribute()] ref SkinImageSection newVal);
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        bool GetAlphaBlend();
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void SetAlphaBlend([System.Runtime.InteropServices.InAttribute()] bool newVal);
    }

    /// <summary>
    /// Shared surface for placing, laying out, painting and feeding input to a skin element. It has
    /// get/set pairs for rectangle, anchors, offset and size limits, plus visibility and dirty
    /// flags. It also takes the input events, focus and capture changes, and refresh requests that
    /// callers forward to the element.
    /// </summary>
    [System.Runtime.InteropServices.ComImportAttribute()]
    [System.Runtime.InteropServices.InterfaceTypeAttribute(System.Runtime.InteropServices.ComInterfaceType.InterfaceIsIUnknown)]
    [System.Runtime.InteropServices.GuidAttribute("B9BB72D9-129F-43E2-9439-D3DCE178AACA")]
    public interface ISkinVisual
    {
        
        /// <summary>
        /// Rect, Anchors and Offset all use the SkinRect type, so the compiler cannot catch one
        /// passed where another is meant. Only the slot called decides how the native side reads
        /// it.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        SkinRect GetRect();
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void SetRect([System.Runtime.InteropServices.InAttribute()] ref SkinRect newVal);
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        SkinRect GetAnchors();
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void SetAnchors([System.Runtime.InteropServices.InAttribute()] ref SkinRect newVal);
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        SkinRect GetOffset();
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void SetOffset([System.Runtime.InteropServices.InAttribute()] ref SkinRect newVal);
        
        /// <summary>
        /// The minimum and maximum sizes are separate SkinSize values. Nothing here checks that the
        /// minimum is no larger than the maximum before they are sent.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        SkinSize GetMinSize();
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void SetMinSize([System.Runtime.InteropServices.InAttribute()] ref SkinSize newVal);
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        SkinSize GetMaxSize();
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void SetMaxSize([System.Runtime.InteropServices.InAttribute()] ref SkinSize newVal);
        
        /// <summary>
        /// Takes no arguments and returns only through its HRESULT, so any alignment result can be
        /// seen only by reading Rect or the other geometry getters afterward.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void DoAlign();
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        bool GetVisible();
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void SetVisible([System.Runtime.InteropServices.InAttribute()] bool newVal);
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        bool GetAffectRegion();
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void SetAffectRegion([System.Runtime.InteropServices.InAttribute()] bool newVal);
        
        /// <summary>
        /// IsDirty is a readable and writable flag. A caller can clear or set it directly, apart
        /// from any refresh call.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        bool GetIsDirty();
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void SetIsDirty([System.Runtime.InteropServices.InAttribute()] bool newVal);
        
        /// <summary>
        /// There is only a getter, so transparency cannot be changed through this interface.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        SkinTransparency GetTransparency();
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void MouseLeave();
        
        /// <summary>
        /// x and y carry no In attribute, but being by-value ints, they are marshaled the same way
        /// as the attributed parameters elsewhere. The meaning of the int returned is set by the
        /// native code.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        int HitTest(int x, int y);
        
        /// <summary>
        /// The image is passed as a COM interface pointer, so a managed object passed here is
        /// exposed to native code through a COM wrapper. The origin point is passed by reference,
        /// so it must be a local or field variable.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void Render([System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Interface)] SkinImage Image, [System.Runtime.InteropServices.InAttribute()] ref SkinPoint Origin);
        
        /// <summary>
        /// A null argument sends a null interface pointer. A non-null value must be something the
        /// runtime can marshal as the ISkinVisual interface.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void FocusChanged([System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Interface)] ISkinVisual NewFocus);
        
        /// <summary>
        /// The parameter is named NewFocus here too. As with every parameter, only its position and
        /// type matter to the native call.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void CaptureChanged([System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Interface)] ISkinVisual NewFocus);
        
        /// <summary>
        /// Key code and shift state are 16-bit signed values, so a larger int code must be cast to
        /// short before the call. Values above 32767 wrap to negative numbers when cast.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void KeyDown([System.Runtime.InteropServices.InAttribute()] short KeyKode, [System.Runtime.InteropServices.InAttribute()] short Shift);
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void KeyUp([System.Runtime.InteropServices.InAttribute()] short KeyCode, [System.Runtime.InteropServices.InAttribute()] short Shift);
        
        /// <summary>
        /// A single 16-bit character code, with no shift argument, unlike KeyDown and KeyUp.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void KeyPress([System.Runtime.InteropServices.InAttribute()] short KeyAscii);
        
        /// <summary>
        /// The button enum is passed by value, followed by the two 32-bit coordinates, the same
        /// pattern MouseDown and MouseUp use.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void MouseDblClick([System.Runtime.InteropServices.InAttribute()] SkinMouse Button, [System.Runtime.InteropServices.InAttribute()] int x, [System.Runtime.InteropServices.InAttribute()] int y);
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void MouseDown([System.Runtime.InteropServices.InAttribute()] SkinMouse Button, [System.Runtime.InteropServices.InAttribute()] int x, [System.Runtime.InteropServices.InAttribute()] int y);
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void MouseUp([System.Runtime.InteropServices.InAttribute()] SkinMouse Button, [System.Runtime.InteropServices.InAttribute()] int x, [System.Runtime.InteropServices.InAttribute()] int y);
        
        /// <summary>
        /// Unlike the other mouse calls, it carries no button argument, only the coordinates.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void MouseMove([System.Runtime.InteropServices.InAttribute()] int x, [System.Runtime.InteropServices.InAttribute()] int y);
        
        /// <summary>
        /// The default values are compiled into each caller's call site. A C# call that names only
        /// the rectangle sends false for both flags, and changing a default here takes effect only
        /// after callers are recompiled.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void RefreshArea([System.Runtime.InteropServices.InAttribute()] ref SkinRect Rect, [System.Runtime.InteropServices.InAttribute()] bool Now=false, [System.Runtime.InteropServices.InAttribute()] bool AffectRegion=false);
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void Refresh();
        
        /// <summary>
        /// Omitting Parent sends a null interface pointer. The result comes back as a new SkinRect
        /// through the hidden retval slot.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        SkinRect CalcRelativeRect([System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Interface)] ISkinObject Parent=null);
        
        /// <summary>
        /// Like the other string getters, the returned BSTR is turned into a managed string and
        /// freed. A null BSTR gives null.
        /// </summary>
        [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)]
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        string GetTooltip();
        
        /// <summary>
        /// Passing null sends a null BSTR, and the temporary BSTR for a non-null string is freed
        /// once the call returns.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void SetTooltip([System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] string newVal);
    }
}
