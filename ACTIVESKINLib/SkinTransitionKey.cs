/*
 * Transition style, direction, speed and an int Time, marshalled in this order with 4-byte
 * packing.
 */
using System.Runtime.InteropServices;

namespace ACTIVESKINLib
{
    //
    // User Defined Structs
    //

    [StructLayout(LayoutKind.Sequential, Pack = 4, CharSet = CharSet.Ansi)]
    public struct SkinTransitionKey
    {
        public SkinTransition Transition;

        public SkinDirection Direction;

        public SkinSpeed Speed;

        public int Time;
    }
}
