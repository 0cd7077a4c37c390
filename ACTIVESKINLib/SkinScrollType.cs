/*
 * Orientation code for SetType: 0 horizontal, 1 vertical.
 */
namespace ACTIVESKINLib
{
    //
    // Defines & Enums
    //

    public enum SkinScrollType
    {
        skHorizontal = 0,
        skVertical = 1,
    }
}
