// Replacement for the DMI utility library (not part of the sources): small functions.
using System;

namespace DMI
{
    public static class DMIFunctions
    {
        public static string IfThen(bool condition, string ifTrue, string ifFalse)
        {
            return condition ? ifTrue : ifFalse;
        }

        public static string newLine()
        {
            return Environment.NewLine;
        }

        public static object IfThen(bool condition, object ifTrue, object ifFalse)
        {
            return condition ? ifTrue : ifFalse;
        }
    }
}
