/*
 * Text effect codes 0 to 3, stored in SkinTextStyle.Effect.
 */
namespace ACTIVESKINLib
{
    //
    // Defines & Enums
    //

    public enum SkinTextEffect
    {
        skNoEffect = 0,
        skShadow = 1,
        skSoftShadow = 2,
        skGlow = 3,
    }
}
