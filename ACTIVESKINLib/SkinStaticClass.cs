/*
 * Wraps a creatable COM static control: constructing the class creates the COM object from its
 * Guid, and each extern method forwards to it. The caption goes as a BSTR string; font, text
 * style, background section and back colour go as structs; the control kind goes as
 * SkinStaticType; alpha blending goes as a bool; and four mouse hooks go as SkinEvent structs.
 * Struct getters return copies, so a change needs a read, edit, then set round trip.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace ACTIVESKINLib
{
    /// <summary>
    /// ClassInterfaceType.None means no class interface is generated; COM callers reach members
    /// through ISkinStatic or SkinStatic.
    /// </summary>
    [ComImport]
    [Guid("C406F816-318D-4F7D-81CB-BA93CA7B70D5")]
    [ClassInterface(ClassInterfaceType.None)]
    [TypeLibType(TypeLibTypeFlags.FCanCreate)]
    public class SkinStaticClass : ISkinStatic, SkinStatic
    {
        /// <summary>
        /// The marshaler converts the returned BSTR to a managed string.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.BStr)]
        public virtual extern string GetCaption();

        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern void SetCaption([MarshalAs(UnmanagedType.BStr)] [In] string newVal);

        /// <summary>
        /// Returns a copy of the font struct; change its fields, then pass it to SetFont.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern SkinLogFont GetFont();

        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern void SetFont([In] ref SkinLogFont newVal);

        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern SkinTextStyle GetTextStyle();

        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern void SetTextStyle([In] ref SkinTextStyle newVal);

        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern SkinImageSection GetBackground();

        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern void SetBackground([In] ref SkinImageSection newVal);

        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern SkinARGB GetBackColor();

        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern void SetBackColor([In] ref SkinARGB newVal);

        /// <summary>
        /// Declared without new, this hides object.GetType here; the result is the control kind,
        /// not a System.Type.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern SkinStaticType GetType();

        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern void SetType([In] SkinStaticType newVal);

        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern bool GetAlphaBlend();

        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern void SetAlphaBlend([In] bool newVal);

        /// <summary>
        /// Each mouse hook pairs a getter returning a SkinEvent copy with a setter taking it by
        /// [In] ref.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern SkinEvent GetOnMouseDown();

        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern void SetOnMouseDown([In] ref SkinEvent newVal);

        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern SkinEvent GetOnMouseUp();

        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern void SetOnMouseUp([In] ref SkinEvent newVal);

        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern SkinEvent GetOnMouseIn();

        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern void SetOnMouseIn([In] ref SkinEvent newVal);

        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern SkinEvent GetOnMouseOut();

        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern void SetOnMouseOut([In] ref SkinEvent newVal);
    }
}
