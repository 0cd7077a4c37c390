/*
 * Text effect, flags and two colours: TextColor is a SkinRGB but EffectColor is a SkinARGB, and
 * field order fixes the layout.
 */
using System.Runtime.InteropServices;

namespace ACTIVESKINLib
{
    //
    // User Defined Structs
    //

    [StructLayout(LayoutKind.Sequential, Pack = 4, CharSet = CharSet.Ansi)]
    public struct SkinTextStyle
    {
        public SkinTextEffect Effect;

        public SkinRGB TextColor;

        public SkinARGB EffectColor;

        public SkinTextFlags flags;
    }
}
