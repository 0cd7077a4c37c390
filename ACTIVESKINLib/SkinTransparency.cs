/*
 * Three transparency codes: 0 transparent, 1 translucent, 2 opaque.
 */
namespace ACTIVESKINLib
{
    //
    // Defines & Enums
    //

    public enum SkinTransparency
    {
        skTransparent = 0,
        skTranslucent = 1,
        skOpaque = 2,
    }
}
