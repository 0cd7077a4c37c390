/*
 * Declares the native interface shared by skin objects: a name and tag string, the owning Skin,
 * cloning and assigning under SkinClone flags, a timer tick, and a parent/child tree with indexed
 * access, insertion, deletion and lookup by name. Strings marshal as BSTRs and object references
 * as COM interface pointers, so tree navigation returns wrappers over native objects.
 */
namespace ACTIVESKINLib
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    [ComImport, Guid("6A5905C9-0BDD-49FB-9C45-CBB450D3BFD5"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface ISkinObject
    {
        [MethodImpl(MethodImplOptions.InternalCall)][return: MarshalAs(UnmanagedType.BStr)]
        string GetName();
        [MethodImpl(MethodImplOptions.InternalCall)]
        void SetName([In, MarshalAs(UnmanagedType.BStr)] string newVal);
        [MethodImpl(MethodImplOptions.InternalCall)][return: MarshalAs(UnmanagedType.BStr)]
        string GetTag();
        [MethodImpl(MethodImplOptions.InternalCall)]
        void SetTag([In, MarshalAs(UnmanagedType.BStr)] string newVal);
        [MethodImpl(MethodImplOptions.InternalCall)][return: MarshalAs(UnmanagedType.Interface)]
        Skin GetSkin();
        [MethodImpl(MethodImplOptions.InternalCall)]
        void SetSkin([In, MarshalAs(UnmanagedType.Interface)] Skin newVal);
        /// <summary>
        /// AssignTo puts the optional flags first and the target object second; its default,
        /// skCloneAll, matches the default Clone uses.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        void AssignTo([In, Optional, DefaultParameterValue(SkinClone.skCloneAll)] SkinClone flags, [In, MarshalAs(UnmanagedType.Interface)] ISkinObject pObject);
        [MethodImpl(MethodImplOptions.InternalCall)][return: MarshalAs(UnmanagedType.Interface)]
        ISkinObject Clone([In] SkinClone flags = SkinClone.skCloneAll);
        /// <summary>
        /// OnTimer receives elapsed time as an int; its unit is defined by the native side.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        void OnTimer([In] int TimePassed);
        [MethodImpl(MethodImplOptions.InternalCall)][return: MarshalAs(UnmanagedType.Interface)]
        ISkinObject GetParent();
        [MethodImpl(MethodImplOptions.InternalCall)]
        void SetParent([In, MarshalAs(UnmanagedType.Interface)] ISkinObject newVal);
        [MethodImpl(MethodImplOptions.InternalCall)]
        int GetChildCount();
        [MethodImpl(MethodImplOptions.InternalCall)]
        void AddChild([In, MarshalAs(UnmanagedType.Interface)] ISkinObject Child);
        /// <summary>
        /// InsertChild takes the index to insert before, while AddChild takes no position.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        void InsertChild([In, MarshalAs(UnmanagedType.Interface)] ISkinObject Child, [In] int Before);
        [MethodImpl(MethodImplOptions.InternalCall)]
        void DeleteChild([In] int Index);
        [MethodImpl(MethodImplOptions.InternalCall)][return: MarshalAs(UnmanagedType.Interface)]
        ISkinObject GetChild([In] int Index);
        [MethodImpl(MethodImplOptions.InternalCall)]
        void SetChild([In] int Index, [In, MarshalAs(UnmanagedType.Interface)] ISkinObject newVal);
        [MethodImpl(MethodImplOptions.InternalCall)][return: MarshalAs(UnmanagedType.Interface)]
        ISkinObject FindObject([In, MarshalAs(UnmanagedType.BStr)] string ChildName);
        /// <summary>
        /// GetTypeInfo returns a bare IUnknown as object, so callers must cast it to whichever
        /// interface they need.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)][return: MarshalAs(UnmanagedType.IUnknown)]
        object GetTypeInfo();
    }
}
