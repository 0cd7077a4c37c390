/*
 * Holds one control state's image rectangle, transition and text style, in fixed sequential COM
 * layout with 4-byte packing.
 */
using System.Runtime.InteropServices;

namespace ACTIVESKINLib
{
    //
    // User Defined Structs
    //

    [StructLayout(LayoutKind.Sequential, Pack = 4, CharSet = CharSet.Ansi)]
    public struct SkinRadioState
    {
        public SkinImageRect Image;

        public SkinTransitionKey Transition;

        public SkinTextStyle TextStyle;
    }
}
