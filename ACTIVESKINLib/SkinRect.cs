/*
 * Four int edges in left, top, right, bottom order; this field order fixes the marshalled layout.
 */
using System.Runtime.InteropServices;

namespace ACTIVESKINLib
{
    //
    // User Defined Structs
    //

    [StructLayout(LayoutKind.Sequential, Pack = 4, CharSet = CharSet.Ansi)]
    public struct SkinRect
    {
        public int left;

        public int top;

        public int right;

        public int bottom;
    }
}
