/*
 * Stops any running handkeycontrol.exe and, when a "restart" argument appears, launches it again
 * with "autostart" plus the remaining arguments, trying three locations in turn.
 */
using System;
using DMI;
using System.Threading;

namespace Stop_handkey
{
    class Program
    {
        static void Main(string[] args)
        {
            string fileName = "handkeycontrol.exe";
            DMI.ProcessTools.KillProcess (fileName);
            bool restart = false;
            string param = "autostart";
            foreach (string arg in args)
            {
                // Matching is case-insensitive; for args "x" and "Restart", restart becomes true
                // and param becomes "autostart x".
                if (arg.ToLower () == "restart")
                    restart = true;
                else
                    param = param + " " + arg;
            }
            if (restart == true)
            {
                System.Threading.Thread.Sleep(100);
                // Each later path is tried only when the previous CreateProcess call returns
                // false.
                if (!DMI.ProcessTools.CreateProcess(fileName,param))
                    if (!DMI.ProcessTools.CreateProcess(DMIFileNameFunctions.AddToApplicationPath(fileName),param))
                        DMI.ProcessTools.CreateProcess(DMIFileNameFunctions.Concat ("C:\\PelmenoCSv2\\HandkeyControl",fileName),param);
            }
        }
    }
}
