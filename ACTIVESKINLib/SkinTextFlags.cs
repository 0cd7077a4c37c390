namespace ACTIVESKINLib
{
    /// <summary>
    /// The low bits pick a justification: adding 1 centers horizontally and adding 2 right-aligns,
    /// while adding 4 centers vertically and adding 8 bottom-aligns. So 5 is 4 plus 1, the middle
    /// of the area. The right-to-left and ellipsis values sit in higher bits and are meant to be
    /// OR-ed onto a justification, such as skJustifyCenter | skEllipsis.
    /// </summary>
    public enum SkinTextFlags
    {
        //
        // Summary:
        //     Text is justified to the top-left of the rendering area
        skJustifyTopLeft = 0,

        //
        // Summary:
        //     Text is justified to the top-center of the rendering area
        skJustifyTopCenter = 1,

        //
        // Summary:
        //     Text is justified to the top-right of the rendering area
        skJustifyTopRight = 2,

        //
        // Summary:
        //     Text is justified to the center-left of the rendering area
        skJustifyCenterLeft = 4,

        //
        // Summary:
        //     Text is justified to the center of the rendering area
        skJustifyCenter = 5,

        //
        // Summary:
        //     Text is justified to the center-right of the rendering area
        skJustifyCenterRight = 6,

        //
        // Summary:
        //     Text is justified to the bottom-left of the rendering area
        skJustifyBottomLeft = 8,

        //
        // Summary:
        //     Text is justified to the bottom-center of the rendering area
        skJustifyBottomCenter = 9,

        //
        // Summary:
        //     Text is justified to the bottom-right of the rendering area
        skJustifyBottomRight = 10,

        //
        // Summary:
        //     Text is RTL (Right To Left) oriented
        skRightToLeft = 131072,

        //
        // Summary:
        //     A ellipsis (...) will be drawn at the end of the text if needed
        skEllipsis = 32768,
    }
}
