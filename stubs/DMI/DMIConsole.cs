// Replacement for the DMI utility library (not part of the sources): the debug console, written
// to the standard error output.
using System;

namespace DMI
{
    public static class DMIConsole
    {
        public enum LogLevel
        {
            DEBUG,
            Trace,
            Error,
            ERROR = Error
        }

        /// <summary>Whether the console is on; callers test it before writing.</summary>
        public static bool Active = true;

        public static void WriteLine(string msg)
        {
            if (Active)
                Console.Error.WriteLine(DateTime.Now.ToString("HH:mm:ss ") + msg);
        }

        public static void WriteLine(string msg, LogLevel level)
        {
            WriteLine(level.ToString() + " " + msg);
        }
    }

    /// <summary>The console of the small terminals; writes to the same place.</summary>
    public static class DMIConsoleCE
    {
        /// <summary>Level of detail; addLineIfDebug2 writes only from 2 on.</summary>
        public static int DebugLevel = 0;

        public static void addLine(string msg)
        {
            DMIConsole.WriteLine(msg);
        }

        public static void addLineIfDebug2(string msg)
        {
            if (DebugLevel >= 2)
                addLine(msg);
        }
    }
}
