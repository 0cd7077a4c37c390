/*
 * Look of one scroll-bar state: two arrow image rectangles plus image sections for the bar and
 * thumb, sequentially laid out.
 */
using System.Runtime.InteropServices;

namespace ACTIVESKINLib
{
    //
    // User Defined Structs
    //

    [StructLayout(LayoutKind.Sequential, Pack = 4, CharSet = CharSet.Ansi)]
    public struct SkinScrollBarState
    {
        public SkinImageRect Arrow1;

        public SkinImageRect Arrow2;

        public SkinImageSection ScrollBar;

        public SkinImageSection Thumb;
    }
}
