/*
 * Wraps a creatable COM scroll-bar object: constructing the class creates the COM object from the
 * Guid, and each extern method forwards to it. The normal, pressed, highlighted and disabled looks
 * each travel as a SkinScrollBarState struct, while the orientation and the Min, Max, Page, Line
 * and Position values are plain arguments. Getters return copies, so a caller reads a state, edits
 * it, then passes it back through the matching setter before the object sees the change.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace ACTIVESKINLib
{
    //
    // Coclasses
    //

    [ComImport]
    [Guid("D502D4A3-03E6-4EAE-A14E-69606CA63430")]
    [ClassInterface(ClassInterfaceType.None)]
    [TypeLibType(TypeLibTypeFlags.FCanCreate)]
    public class SkinScrollBarClass : ISkinScrollBar, SkinScrollBar
    {
        /// <summary>
        /// Returns a by-value copy; edits to its fields reach the object only through SetNormal.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern SkinScrollBarState GetNormal();

        /// <summary>
        /// The struct goes by reference, but [In] marks it as input only for marshalling.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern void SetNormal([In] ref SkinScrollBarState newVal);

        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern SkinScrollBarState GetPressed();

        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern void SetPressed([In] ref SkinScrollBarState newVal);

        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern SkinScrollBarState GetHighlighted();

        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern void SetHighlighted([In] ref SkinScrollBarState newVal);

        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern SkinScrollBarState GetDisabled();

        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern void SetDisabled([In] ref SkinScrollBarState newVal);

        /// <summary>
        /// Declared without new, this hides object.GetType on this class type; cast to object to
        /// get the runtime System.Type.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern SkinScrollType GetType();

        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern void SetType([In] SkinScrollType newVal);

        /// <summary>
        /// Min, Max, Page, Line and Position go as plain ints, with no range checks on the managed
        /// side before the call.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern int GetMin();

        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern void SetMin([In] int newVal);

        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern int GetMax();

        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern void SetMax([In] int newVal);

        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern int GetPage();

        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern void SetPage([In] int newVal);

        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern int GetLine();

        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern void SetLine([In] int newVal);

        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern int GetPosition();

        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern void SetPosition([In] int newVal);
    }
}
