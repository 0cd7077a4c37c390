/*
 * Declares the managed side of a COM skinning library: creatable COM classes whose extern members
 * the runtime forwards to a registered native object, plus the structs and enums those members
 * exchange. A caller creates a class with new, which activates the COM object named by the CLSID
 * in its Guid attribute. Settings are then read or replaced through Get/Set methods or COM
 * properties, with structs passed by reference. Struct field order, packing and enum values must
 * match the native type library, because data crosses the boundary by layout alone. Menu, font,
 * region and device-context handles travel as 32-bit ints.
 */
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace ACTIVESKINLib {
    
    
    /// <summary>
    /// Creating this class with new activates the COM object whose CLSID is given in the Guid
    /// attribute. If that class is not registered on the machine, construction throws a
    /// COMException. The extern members have no managed body; the runtime routes each call to the
    /// native implementation of the interface.
    /// </summary>
    [ComImport]
    [Guid("BBC73C94-337C-43CC-B52C-31EB9FA34013")]
    [TypeLibType(TypeLibTypeFlags.FCanCreate)]
    [ClassInterface(ClassInterfaceType.None)]
    public class SkinFreeFormClass : SkinFreeForm, ISkinFreeForm {
        
        /// <summary>
        /// Getters return structs by value, so editing a returned struct changes nothing until it
        /// is passed back through the matching Set method.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern SkinImageRect GetBackground();
        
        /// <summary>
        /// [In] ref passes the struct by address. SkinImageRect holds a BSTR field, so it is not
        /// blittable: the marshaller builds a native copy for the call and copies no changes back.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern void SetBackground([In] ref SkinImageRect newVal);
        
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern SkinLayeredWindow GetLayeredWindow();
        
        /// <summary>
        /// The enum crosses COM as its underlying int, so only the numeric values of
        /// SkinLayeredWindow matter to the native side.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern void SetLayeredWindow([In] SkinLayeredWindow newVal);
        
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern int GetThreshold();
        
        /// <summary>
        /// Nothing on the managed side bounds this value; whatever is passed goes straight to the
        /// native object.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern void SetThreshold([In] int newVal);
        
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern SkinTransitionKey GetShowTransition();
        
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern void SetShowTransition([In] ref SkinTransitionKey newVal);
        
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern SkinPopupMenu GetPopupMenu();
        
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern void SetPopupMenu([In] ref SkinPopupMenu newVal);
        
        /// <summary>
        /// The five event slots (show, activate, deactivate, mouse in, mouse out) are each stored
        /// and read back as a SkinEvent value through their own Get/Set pair.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern SkinEvent GetOnShow();
        
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern void SetOnShow([In] ref SkinEvent newVal);
        
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern SkinEvent GetOnActivate();
        
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern void SetOnActivate([In] ref SkinEvent newVal);
        
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern SkinEvent GetOnDeactivate();
        
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern void SetOnDeactivate([In] ref SkinEvent newVal);
        
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern SkinEvent GetOnMouseIn();
        
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern void SetOnMouseIn([In] ref SkinEvent newVal);
        
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern SkinEvent GetOnMouseOut();
        
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern void SetOnMouseOut([In] ref SkinEvent newVal);
        
        /// <summary>
        /// The menu handle and both coordinates are plain 32-bit ints, and nothing here checks the
        /// handle before the call.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern void TrackPopupMenu([In] int hMenu, [In] int x, [In] int y);
    }
    
    /// <summary>
    /// Activated like SkinFreeFormClass. Most drawing calls here take a SkinBlend mode, a
    /// destination SkinRect by reference and, where they read another image, a source typed as the
    /// SkinImage interface.
    /// </summary>
    [ComImport]
    [ClassInterface(ClassInterfaceType.None)]
    [TypeLibType(TypeLibTypeFlags.FCanCreate)]
    [Guid("A5704C37-40DA-49EF-904B-97E5F5F9B1C5")]
    public class SkinImageClass : SkinImage, ISkinImage {
        
        /// <summary>
        /// sx and sy are passed unchecked, so a zero or negative size reaches the native object as
        /// given.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern void Create([In] int sx, [In] int sy);
        
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern void Empty();
        
        /// <summary>
        /// FileName is marshalled as a BSTR; a null string becomes a null BSTR rather than an empty
        /// one.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern void LoadFile([In] [MarshalAs(UnmanagedType.BStr)] string FileName);
        
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern void SaveFile([In] [MarshalAs(UnmanagedType.BStr)] string FileName);
        
        /// <summary>
        /// Returns a SkinImageInfo copy by value. Its lp fields are plain ints taken from the
        /// native struct, and the managed side never dereferences them.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern SkinImageInfo GetInfo();
        
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern void ApplyColorKey([In] ref SkinRect Area, [In] ref SkinRGB Key);
        
        /// <summary>
        /// AlphaThreshold is a byte, so it ranges from 0 to 255. The int result is returned
        /// unwrapped, and nothing in this class releases whatever it refers to.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern int GetRgn([In] ref SkinRect Area, byte AlphaThreshold);
        
        /// <summary>
        /// hFont is a handle value passed as an int. Text is marshalled as a BSTR in the same way
        /// as FileName.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern void DrawText([In] ref SkinRect Area, [In] [MarshalAs(UnmanagedType.BStr)] string Text, [In] int hFont, [In] ref SkinTextStyle TextStyle);
        
        /// <summary>
        /// The clip region moves in both directions as an int handle value, with no managed wrapper
        /// owning it.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern int GetClipRegion();
        
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern void SetClipRegion([In] int newVal);
        
        /// <summary>
        /// BitBlt, Tile and Stretch share one shape: blend mode, destination Area, source Overlay,
        /// then where to read from the source. BitBlt takes only a SkinPoint origin, while Tile and
        /// Stretch take a full source SkinRect. Overlay is marshalled as a COM interface pointer.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern void BitBlt([In] SkinBlend blend, [In] ref SkinRect Area, [In] [MarshalAs(UnmanagedType.Interface)] SkinImage Overlay, [In] ref SkinPoint OverlayCoord);
        
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern void Tile([In] SkinBlend blend, [In] ref SkinRect Area, [In] [MarshalAs(UnmanagedType.Interface)] SkinImage Overlay, [In] ref SkinRect OverlayRect);
        
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern void Stretch([In] SkinBlend blend, [In] ref SkinRect Area, [In] [MarshalAs(UnmanagedType.Interface)] SkinImage Overlay, [In] ref SkinRect OverlayRect);
        
        /// <summary>
        /// The source region comes from a SkinImageSection, which its BSTR ImageName makes
        /// non-blittable, so the marshaller copies it into native memory for the call.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern void ComposeSection([In] SkinBlend blend, [In] ref SkinRect Area, [In] [MarshalAs(UnmanagedType.Interface)] SkinImage Image, [In] ref SkinImageSection Section);
        
        /// <summary>
        /// nThreshold defaults to 0, so a C# caller may omit it. The default is compiled into each
        /// call site, so changing it here affects only code recompiled against it.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern void UnPremultiply([In] ref SkinRect Area, [In] byte nThreshold = 0);
        
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern void Premultiply([In] ref SkinRect Area);
        
        /// <summary>
        /// All seven arguments are ints: the destination DC handle, a destination origin and size,
        /// and a source origin. No separate source size is passed.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern void DrawToDC([In] int hdcDest, [In] int XDest, [In] int YDest, [In] int Width, [In] int Height, [In] int XSrc, [In] int YSrc);
        
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern int LockDCForRead();
        
        /// <summary>
        /// GDIAlpha defaults to 255 and, like nThreshold, is fixed at the call site when omitted.
        /// Unlike LockDCForRead, this form takes an Area.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern int LockDCForReadWrite([In] ref SkinRect Area, [In] byte GDIAlpha = 255);
        
        /// <summary>
        /// UnlockDC takes no argument, so it does not identify which of the two lock calls it ends.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern void UnlockDC();
        
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern void Fill([In] SkinBlend blend, [In] ref SkinRect Area, [In] ref SkinARGB Color);
        
        /// <summary>
        /// Progress is a single-precision float with no managed range check. InA, InB and the
        /// receiving image are three separate images.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern void Transition([In] [MarshalAs(UnmanagedType.Interface)] SkinImage InA, [In] [MarshalAs(UnmanagedType.Interface)] SkinImage InB, [In] float Progress, [In] SkinTransition eTransition, [In] SkinDirection eDirection);
        
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern void DrawError([In] ref SkinRect Area);
        
        /// <summary>
        /// As a COM method parameter, the bool marshals by default as a VARIANT_BOOL, where true is
        /// -1 and false is 0.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern void SetHue([In] int newVal, [In] bool AdjustPixels);
        
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern int GetHue();
    }
    
    /// <summary>Единица: 4 байта</summary>
    [StructLayout(LayoutKind.Sequential, Pack=4)]
    public struct SkinImageInfo {
        
        /// <summary>
        /// Five 4-byte ints laid out back to back, 20 bytes in all.
        /// </summary>
        public int Width;
        
        public int Height;
        
        public int Pitch;
        
        public int lpImage;
        
        public int lpRegionData;
    }
    
    /// <summary>Единица: 4 байта</summary>
    [StructLayout(LayoutKind.Sequential, Pack=4)]
    public struct SkinImageRect {
        
        /// <summary>
        /// The BSTR field makes this struct non-blittable. The marshaller allocates a BSTR for
        /// ImageName on the way in and converts it back to a string on the way out, so the struct
        /// cannot simply be pinned and passed by address.
        /// </summary>
        [MarshalAs(UnmanagedType.BStr)] public string ImageName;
        
        public SkinRect Rect;
    }
    
    /// <summary>Единица: 4 байта</summary>
    [StructLayout(LayoutKind.Sequential, Pack=4)]
    public struct SkinImageSection {
        
        [MarshalAs(UnmanagedType.BStr)] public string ImageName;
        
        public SkinRect Rect;
        
        /// <summary>
        /// SkinImageSection embeds two SkinRect values inline followed by a SkinSectionStretch, so
        /// its native size follows from those types. The field order here must match the native
        /// declaration.
        /// </summary>
        public SkinRect Margins;
        
        public SkinSectionStretch Stretch;
    }
    
    /// <summary>
    /// These values are fixed by the type library and cross COM as ints; renumbering them would
    /// desynchronise the managed and native sides.
    /// </summary>
    public enum SkinLabelAlignment {
        
        skLabelLeft = 0,
        
        skLabelCenter = 1,
        
        skLabelRight = 2,
    }
    
    /// <summary>
    /// Unlike the Get/Set classes above, this class exposes COM properties with dispatch IDs.
    /// DefaultMember marks Caption, whose DISPID 0 is the standard DISPID_VALUE, as the default
    /// member for late-bound callers.
    /// </summary>
    [ComImport]
    [Guid("5954EA75-9BFA-461A-BD34-CEA3A861FF19")]
    [ClassInterface(ClassInterfaceType.None)]
    [TypeLibType(TypeLibTypeFlags.FCanCreate)]
    [DefaultMember("Caption")]
    public class SkinLabelClass : SkinLabel, ISkinLabel {
        
        /// <summary>
        /// let_Font and the Font property share DISPID -512, the standard DISPID_FONT. SpecialName
        /// and the let_ prefix mark this as COM's by-value property put, which sits beside the Font
        /// setter.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [SpecialName]
        [DispId(-512)]
        public virtual extern void let_Font([In] [MarshalAs(UnmanagedType.Interface)] [ComAliasName("stdole.IFontDisp")] stdole.IFontDisp pFont);
        
        /// <summary>
        /// The font travels as the stdole IFontDisp interface in both directions.
        /// </summary>
        [DispId(-512)]
        public virtual extern stdole.IFontDisp Font { [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.Interface)] get; [MethodImpl(MethodImplOptions.InternalCall)] [param: In] [param: MarshalAs(UnmanagedType.Interface)] set; }
        
        [DispId(1)]
        public virtual extern SkinLabelAlignment Alignment { [MethodImpl(MethodImplOptions.InternalCall)] get; [MethodImpl(MethodImplOptions.InternalCall)] set; }
        
        [DispId(0)]
        public virtual extern string Caption { [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.BStr)] get; [MethodImpl(MethodImplOptions.InternalCall)] [param: In] [param: MarshalAs(UnmanagedType.BStr)] set; }
        
        [DispId(2)]
        public virtual extern bool Enabled { [MethodImpl(MethodImplOptions.InternalCall)] get; [MethodImpl(MethodImplOptions.InternalCall)] set; }
        
        /// <summary>
        /// DISPID -515 is the standard DISPID_HWND. This read-only property returns the handle as a
        /// 32-bit int.
        /// </summary>
        [DispId(-515)]
        public virtual extern int hWnd { [MethodImpl(MethodImplOptions.InternalCall)] get; }
    }
    
    /// <summary>
    /// skRegionBased is 0, so a default-initialised SkinLayeredWindow means region-based.
    /// </summary>
    public enum SkinLayeredWindow {
        
        skRegionBased = 0,
        
        skLayeredEnable = 1,
        
        skLayeredDisable = 2,
    }
    
    /// <summary>Единица: 4 байта</summary>
    [StructLayout(LayoutKind.Sequential, Pack=4)]
    public struct SkinLogFont {
        
        /// <summary>
        /// Field order and types follow the Win32 LOGFONT layout with a 32-byte face name. Five
        /// ints (20 bytes), eight bytes and 32 face-name bytes make 60 bytes in total.
        /// </summary>
        public int lfHeight;
        
        public int lfWidth;
        
        public int lfEscapement;
        
        public int lfOrientation;
        
        public int lfWeight;
        
        public byte lfItalic;
        
        public byte lfUnderline;
        
        public byte lfStrikeOut;
        
        public byte lfCharSet;
        
        public byte lfOutPrecision;
        
        public byte lfClipPrecision;
        
        public byte lfQuality;
        
        public byte lfPitchAndFamily;
        
        /// <summary>
        /// SizeConst=32 makes the face name an inline 32-byte array, so the managed array should
        /// hold exactly 32 bytes. A 32-character name leaves no room for the terminating zero that
        /// LOGFONT expects.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst=32, ArraySubType=(UnmanagedType)80)] public byte[] lfFaceName;
    }
    
    /// <summary>Единица: 4 байта</summary>
    [StructLayout(LayoutKind.Sequential, Pack=4)]
    public struct SkinMenuBar {
        
        /// <summary>
        /// Image sections, font and text styles are nested by value, so the native layout is those
        /// structs concatenated in this order. Any layout change in a nested type shifts every
        /// later field.
        /// </summary>
        public SkinImageSection Image;
        
        public SkinLogFont Font;
        
        public SkinTextStyle NormalText;
        
        public SkinTextStyle GrayedText;
        
        public SkinTextStyle ActiveText;
        
        public SkinTextStyle PressedText;
        
        /// <summary>
        /// Each of the active and pressed states carries both a color here and an image section
        /// below.
        /// </summary>
        public SkinARGB ActiveColor;
        
        public SkinARGB PressedColor;
        
        public SkinImageSection ActiveImage;
        
        public SkinImageSection PressedImage;
    }
    
    /// <summary>
    /// Nine Get/Set pairs each move one SkinImageSection for frame, MDI client, toolbar or
    /// status-bar parts. Each section holds a BSTR, so every setter copies it into native memory
    /// for the call.
    /// </summary>
    [ComImport]
    [Guid("B87799AF-2CE9-4DAA-93CF-65F002035369")]
    [ClassInterface(ClassInterfaceType.None)]
    [TypeLibType(TypeLibTypeFlags.FCanCreate)]
    public class SkinMiscControlsClass : SkinMiscControls, ISkinMiscControls {
        
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern SkinImageSection GetFrame();
        
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern void SetFrame([In] ref SkinImageSection newVal);
        
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern SkinImageSection GetMDIClient();
        
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern void SetMDIClient([In] ref SkinImageSection newVal);
        
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern SkinImageSection GetToolbar();
        
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern void SetToolbar([In] ref SkinImageSection newVal);
        
        /// <summary>
        /// Besides the general Toolbar section, the toolbar has four state sections: normal,
        /// pressed, highlighted and disabled.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern SkinImageSection GetToolbarNormal();
        
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern void SetToolbarNormal([In] ref SkinImageSection newVal);
        
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern SkinImageSection GetToolbarPressed();
        
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern void SetToolbarPressed([In] ref SkinImageSection newVal);
        
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern SkinImageSection GetToolbarHighlighted();
        
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern void SetToolbarHighlighted([In] ref SkinImageSection newVal);
        
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern SkinImageSection GetToolbarDisabled();
        
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern void SetToolbarDisabled([In] ref SkinImageSection newVal);
        
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern SkinImageSection GetStatusBar();
        
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern void SetStatusBar([In] ref SkinImageSection newVal);
        
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern SkinImageSection GetStatusBarItem();
        
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern void SetStatusBarItem([In] ref SkinImageSection newVal);
    }
    
    /// <summary>
    /// No member has value 0, so default(SkinMouse) is not a named value, and a switch over it
    /// needs a fallback case.
    /// </summary>
    public enum SkinMouse {
        
        skLeftButton = 1,
        
        skRightButton = 2,
    }
    
    /// <summary>Единица: 4 байта</summary>
    [StructLayout(LayoutKind.Sequential, Pack=4)]
    public struct SkinPlasmaChannel {
        
        /// <summary>
        /// PlasmaType 0 is skNoPlasma, so a zeroed channel names no plasma. The embedded
        /// SkinImageRect adds a BSTR and makes this struct non-blittable.
        /// </summary>
        public SkinPlasmaType PlasmaType;
        
        public SkinImageRect Image;
        
        /// <summary>
        /// Scale and Speed are plain ints with no range set on the managed side.
        /// </summary>
        public int Scale;
        
        public int Speed;
    }
    
    /// <summary>
    /// Two colors, four SkinPlasmaChannel settings (horizontal, vertical and two diagonals) and an
    /// alpha-blend flag are each read and written through their own Get/Set pair.
    /// </summary>
    [ComImport]
    [ClassInterface(ClassInterfaceType.None)]
    [Guid("762EC429-1A5D-4AB8-844A-9A552E1241DA")]
    [TypeLibType(TypeLibTypeFlags.FCanCreate)]
    public class SkinPlasmaClass : SkinPlasma, ISkinPlasma {
        
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern SkinARGB GetColorA();
        
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern void SetColorA([In] ref SkinARGB newVal);
        
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern SkinARGB GetColorB();
        
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern void SetColorB([In] ref SkinARGB newVal);
        
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern SkinPlasmaChannel GetHorizontal();
        
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern void SetHorizontal([In] ref SkinPlasmaChannel newVal);
        
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern SkinPlasmaChannel GetVertical();
        
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern void SetVertical([In] ref SkinPlasmaChannel newVal);
        
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern SkinPlasmaChannel GetDiagonalA();
        
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern void SetDiagonalA([In] ref SkinPlasmaChannel newVal);
        
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern SkinPlasmaChannel GetDiagonalB();
        
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern void SetDiagonalB([In] ref SkinPlasmaChannel newVal);
        
        /// <summary>
        /// Like the bool parameters, this bool return marshals as a VARIANT_BOOL by default for COM
        /// methods.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern bool GetAlphaBlend();
        
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern void SetAlphaBlend([In] bool newVal);
    }
    
    public enum SkinPlasmaType {
        
        skNoPlasma = 0,
        
        skSinePlasma = 1,
        
        skGridPlasma = 2,
        
        skSawPlasma = 3,
        
        skSquarePlasma = 4,
        
        skRandomPlasma = 5,
    }
    
    /// <summary>Единица: 4 байта</summary>
    [StructLayout(LayoutKind.Sequential, Pack=4)]
    public struct SkinPoint {
        
        public int x;
        
        public int y;
    }
    
    /// <summary>Единица: 4 байта</summary>
    [StructLayout(LayoutKind.Sequential, Pack=4)]
    public struct SkinPopupMenu {
        
        /// <summary>
        /// Nested by value like SkinMenuBar, but with no pressed state; it adds a separator color
        /// and a separator image instead.
        /// </summary>
        public SkinImageSection Frame;
        
        public SkinLogFont Font;
        
        public SkinTextStyle NormalText;
        
        public SkinTextStyle GrayedText;
        
        public SkinTextStyle ActiveText;
        
        public SkinARGB ActiveColor;
        
        public SkinImageSection ActiveImage;
        
        public SkinARGB SeparatorColor;
        
        public SkinImageSection SeparatorImage;
    }
    
    /// <summary>Единица: 1 байт</summary>
    [StructLayout(LayoutKind.Sequential, Pack=1)]
    public struct SkinRGB {
        
        /// <summary>
        /// Pack=1 keeps the three bytes free of padding, 3 bytes in all, in blue-green-red order as
        /// in the Windows RGBTRIPLE. Pure red sets Red to 255 and the others to 0, which puts bytes
        /// 00 00 FF in memory.
        /// </summary>
        public byte Blue;
        
        public byte Green;
        
        public byte Red;
    }
    
    /// <summary>
    /// Seven Get/Set pairs each carry a SkinRadioState for one visual state. The remaining pairs
    /// hold the type, the caption, and the disabled and checked flags.
    /// </summary>
    [ComImport]
    [TypeLibType(TypeLibTypeFlags.FCanCreate)]
    [ClassInterface(ClassInterfaceType.None)]
    [Guid("3831331E-0D11-4716-871D-68F3B11D23C9")]
    public class SkinRadioClass : SkinRadio, ISkinRadio {
        
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern SkinRadioState GetNormal();
        
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern void SetNormal([In] ref SkinRadioState pVal);
        
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern SkinRadioState GetSelected();
        
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern void SetSelected([In] ref SkinRadioState pVal);
        
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern SkinRadioState GetGreyedNormal();
        
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern void SetGreyedNormal([In] ref SkinRadioState pVal);
        
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern SkinRadioState GetGreyedSelected();
        
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern void SetGreyedSelected([In] ref SkinRadioState pVal);
        
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern SkinRadioState GetHighlightedNormal();
        
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern void SetHighlightedNormal([In] ref SkinRadioState pVal);
        
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern SkinRadioState GetHighlightedSelected();
        
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern void SetHighlightedSelected([In] ref SkinRadioState pVal);
        
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern SkinRadioState GetDisabled();
        
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern void SetDisabled([In] ref SkinRadioState pVal);
        
        /// <summary>
        /// The new modifier hides object.GetType, so calling GetType on a SkinRadioClass reference
        /// returns a SkinRadioType instead of a System.Type. Cast to object first to get the
        /// runtime type.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        public new virtual extern SkinRadioType GetType();
        
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern void SetType([In] SkinRadioType newVal);
        
        /// <summary>
        /// The BSTR result is converted to a managed string, and the marshaller frees the native
        /// BSTR.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.BStr)]
        public virtual extern string GetCaption();
        
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern void SetCaption([In] [MarshalAs(UnmanagedType.BStr)] string newVal);
        
        /// <summary>
        /// The IsDisabled flag is separate from the Disabled state slot: GetIsDisabled reports the
        /// flag, while GetDisabled returns the SkinRadioState appearance.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern bool GetIsDisabled();
        
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern void SetIsDisabled([In] bool newVal);
        
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern bool GetIsChecked();
        
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern void SetIsChecked([In] bool newVal);
    }
}
