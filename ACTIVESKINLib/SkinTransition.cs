/*
 * Transition styles 0 to 10, where 0 is skNoTransition, chosen through
 * SkinTransitionKey.Transition.
 */
namespace ACTIVESKINLib
{
    //
    // Defines & Enums
    //

    public enum SkinTransition
    {
        skNoTransition = 0,
        skFade = 1,
        skDissolve = 2,
        skMatrix = 3,
        skField = 4,
        skSoftSquares = 5,
        skRotator = 6,
        skTriangles = 7,
        skPlasma = 8,
        skRings = 9,
        skBarcodes = 10,
    }
}
