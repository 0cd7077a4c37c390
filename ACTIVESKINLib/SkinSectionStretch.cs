/*
 * Combinable stretch bits: skStretchMargins 15 is 1|2|4|8, and skStretchAll 271 adds client 256.
 */
namespace ACTIVESKINLib
{
    //
    // Defines & Enums
    //

    public enum SkinSectionStretch
    {
        skNoStretch = 0,
        skStretchLeft = 1,
        skStretchRight = 2,
        skStretchTop = 4,
        skStretchBottom = 8,
        skStretchMargins = 15,
        skStretchClient = 256,
        skStretchAll = 271,
    }
}
