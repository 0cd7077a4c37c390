/*
 * Width and height as ints cx and cy, sequential and 4-byte packed.
 */
using System.Runtime.InteropServices;

namespace ACTIVESKINLib
{
    //
    // User Defined Structs
    //

    [StructLayout(LayoutKind.Sequential, Pack = 4, CharSet = CharSet.Ansi)]
    public struct SkinSize
    {
        public int cx;

        public int cy;
    }
}
