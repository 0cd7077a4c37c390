// Replacement for the DMI utility library (not part of the sources): starting and ending programs.
using System;
using System.Diagnostics;
using System.IO;

namespace DMI
{
    public static class ProcessTools
    {
        /// <summary>
        /// Ends every running process of the program exeName (with ".exe", any case, as Windows
        /// matches names). Under Mono a managed program runs as "mono … prog.exe", so on Linux the
        /// program is read from /proc/&lt;pid&gt;/cmdline. Returns the number of processes ended.
        /// </summary>
        public static int KillProcess(string exeName)
        {
            int count = 0;
            int self = Process.GetCurrentProcess().Id;
            if (Directory.Exists("/proc"))
            {
                foreach (string dir in Directory.GetDirectories("/proc"))
                {
                    int pid;
                    if (!int.TryParse(Path.GetFileName(dir), out pid) || pid == self)
                        continue;
                    string program;
                    try { program = ProgramOfCommandLine(File.ReadAllText(Path.Combine(dir, "cmdline"))); }
                    catch (Exception) { continue; }
                    if (string.Equals(Path.GetFileName(program), exeName, StringComparison.OrdinalIgnoreCase)
                        && Kill(pid))
                        count++;
                }
                return count;
            }
            foreach (Process p in Process.GetProcessesByName(Path.GetFileNameWithoutExtension(exeName)))
                if (p.Id != self && Kill(p.Id))
                    count++;
            return count;
        }

        /// <summary>The program a command line runs: its first word, or the first word after a mono launcher and its options.</summary>
        static string ProgramOfCommandLine(string cmdline)
        {
            string[] args = cmdline.Split(new char[] { '\0' }, StringSplitOptions.RemoveEmptyEntries);
            if (args.Length == 0)
                return string.Empty;
            if (!Path.GetFileName(args[0]).StartsWith("mono", StringComparison.OrdinalIgnoreCase))
                return args[0];
            for (int i = 1; i < args.Length; i++)
                if (!args[i].StartsWith("-"))
                    return args[i];
            return string.Empty;
        }

        static bool Kill(int pid)
        {
            try
            {
                Process p = Process.GetProcessById(pid);
                p.Kill();
                p.WaitForExit(5000);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Starts fileName with the command line arguments; false, without throwing, when it cannot be started.
        /// A relative name is looked for as Windows does: in the folder of the running program, then in
        /// the current folder; the full path is started.
        /// </summary>
        public static bool CreateProcess(string fileName, string arguments)
        {
            try
            {
                if (!Path.IsPathRooted(fileName))
                {
                    string beside = DMIFileNameFunctions.AddToApplicationPath(fileName);
                    fileName = File.Exists(beside) ? beside : Path.GetFullPath(fileName);
                }
                ProcessStartInfo info = new ProcessStartInfo(fileName, arguments);
                info.UseShellExecute = false;
                return Process.Start(info) != null;
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
