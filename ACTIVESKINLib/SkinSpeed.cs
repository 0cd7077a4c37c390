/*
 * Transition pacing codes; only 0, 1 and 3 are defined.
 */
namespace ACTIVESKINLib
{
    //
    // Defines & Enums
    //

    public enum SkinSpeed
    {
        skLinear = 0,
        skAccelerated = 1,
        skDecelerated = 3,
    }
}
