/*
 * Wraps a creatable COM tab object: constructing it creates the COM object from the Guid, and its
 * extern methods forward to it. Five states (normal, pressed, focused, highlighted and disabled)
 * each use a SkinButtonState struct, alongside a frame image section and an alpha-blend flag.
 * Getters hand back copies, so a state change needs the get, edit, set order.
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
    [Guid("A506EF88-9EFC-4522-BFE1-A8E886A64D80")]
    [ClassInterface(ClassInterfaceType.None)]
    [TypeLibType(TypeLibTypeFlags.FCanCreate)]
    public class SkinTabClass : ISkinTab, SkinTab
    {
        /// <summary>
        /// All five state getters and setters share the SkinButtonState type, so one edited struct
        /// can be passed to any of the five setters.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern SkinButtonState GetNormal();

        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern void SetNormal([In] ref SkinButtonState newVal);

        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern SkinButtonState GetPressed();

        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern void SetPressed([In] ref SkinButtonState newVal);

        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern SkinButtonState GetFocused();

        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern void SetFocused([In] ref SkinButtonState newVal);

        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern SkinButtonState GetHighlighted();

        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern void SetHighlighted([In] ref SkinButtonState newVal);

        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern SkinButtonState GetDisabled();

        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern void SetDisabled([In] ref SkinButtonState newVal);

        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern SkinImageSection GetFrame();

        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern void SetFrame([In] ref SkinImageSection newVal);

        /// <summary>
        /// AlphaBlend is a plain bool passed by value, so no struct round trip is needed.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern bool GetAlphaBlend();

        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern void SetAlphaBlend([In] bool newVal);
    }
}
