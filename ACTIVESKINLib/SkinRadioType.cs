/*
 * Numeric codes for check box (0) and radio button (1), passed as plain integers.
 */
namespace ACTIVESKINLib
{
    //
    // Defines & Enums
    //

    public enum SkinRadioType
    {
        skCheckBox = 0,
        skRadioButton = 1,
    }
}
