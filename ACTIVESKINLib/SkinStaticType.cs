/*
 * Control kinds whose values are neither sequential nor in declared order: skWindowTitle is -1000,
 * and the resize kinds span 10 to 17.
 */
namespace ACTIVESKINLib
{
    //
    // Defines & Enums
    //

    public enum SkinStaticType
    {
        skStatic = 0,
        skDragArea = 2,
        skWindowTitle = -1000,
        skResizeTop = 12,
        skResizeTopLeft = 13,
        skResizeTopRight = 14,
        skResizeBottom = 15,
        skResizeBottomLeft = 16,
        skResizeBottomRight = 17,
        skResizeLeft = 10,
        skResizeRight = 11,
    }
}
