/*
 * Runs Stop_handkey.exe under mono against small programs compiled during the test. Each of these
 * programs writes its arguments to a file beside itself and then sleeps for a minute. That .args
 * file shows that a program has started and records what it was given, so the tests call WaitArgs
 * before acting on a process. One test checks which running programs a plain stop ends, by
 * executable name. The other checks that RESTART launches handkeycontrol.exe from
 * Stop_handkey.exe's folder, with "autostart" ahead of the passed arguments.
 */
using System;
using System.CodeDom.Compiler;
using System.Diagnostics;
using System.IO;
using System.Threading;
using Microsoft.CSharp;
using Xunit;

namespace Tests
{
    /// <summary>Stop_handkey.exe run as a user runs it, against small programs of the test's own that record their arguments.</summary>
    [Collection("handkeycontrol processes")]
    public class StopHandkeyTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so each test gets its own folder, and one
        /// test's compiled programs and .args files never mix with another's.
        /// </summary>
        readonly string dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "stophk" + Guid.NewGuid().ToString("N"))).FullName;

        public void Dispose()
        {
            // Deleting can throw while a compiled program is still running or holding its file, so
            // the error is dropped and never fails the test.
            try { Directory.Delete(dir, true); } catch (Exception) { }
        }

        /// <summary>Writes into dir a program that writes its arguments to &lt;its name&gt;.args and waits.</summary>
        internal static string FakeProgram(string dir, string exeName)
        {
            string path = Path.Combine(dir, exeName);
            CompilerParameters p = new CompilerParameters { GenerateExecutable = true, OutputAssembly = path };
            // The compiled program sleeps 60000 ms, so it stays alive long enough to be found and
            // ended by name. With no arguments, its .args file is still written, but empty.
            CompilerResults r = new CSharpCodeProvider().CompileAssemblyFromSource(p,
                "class P { static void Main(string[] a) { System.IO.File.WriteAllText(System.Reflection.Assembly.GetEntryAssembly().Location + \".args\", string.Join(\" \", a)); System.Threading.Thread.Sleep(60000); } }");
            Assert.False(r.Errors.HasErrors);
            return path;
        }

        static Process StartMono(string exe, string args, string workDir)
        {
            ProcessStartInfo info = new ProcessStartInfo("mono", "\"" + exe + "\" " + args) { UseShellExecute = false, WorkingDirectory = workDir };
            return Process.Start(info);
        }

        /// <summary>
        /// Polls up to 100 times at 100 ms, about 10 s in all. If the file never appears,
        /// ReadAllText throws and the test stops there.
        /// </summary>
        internal static string WaitArgs(string exe)
        {
            for (int i = 0; i < 100 && !File.Exists(exe + ".args"); i++)
                Thread.Sleep(100);
            return File.ReadAllText(exe + ".args");
        }

        static string StopHandkeyExe
        {
            get { return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Stop_handkey.exe"); }
        }

        [Fact]
        public void StopEndsEveryHandkeycontrolAndNothingElse()
        {
            // Two names that differ only in letter case check that the stop matches either
            // spelling, while other.exe must survive it.
            Process lower = StartMono(FakeProgram(dir, "handkeycontrol.exe"), "", dir);
            Process upper = StartMono(FakeProgram(dir, "HandKeyControl.exe"), "", dir);
            Process other = StartMono(FakeProgram(dir, "other.exe"), "", dir);
            // Waiting for all three .args files makes sure every program is running before the
            // stop is launched.
            WaitArgs(Path.Combine(dir, "handkeycontrol.exe"));
            WaitArgs(Path.Combine(dir, "HandKeyControl.exe"));
            WaitArgs(Path.Combine(dir, "other.exe"));

            Process stop = StartMono(StopHandkeyExe, "", dir);
            Assert.True(stop.WaitForExit(30000));

            Assert.True(lower.WaitForExit(5000));
            Assert.True(upper.WaitForExit(5000));
            // Nothing else ends other.exe for 60 s, so the test kills it itself.
            Assert.False(other.HasExited);
            other.Kill();
        }

        [Fact]
        public void RestartStartsTheProgramBesideStopHandkeyWithAutostart()
        {
            string install = Directory.CreateDirectory(Path.Combine(dir, "install")).FullName;
            foreach (string f in new string[] { "Stop_handkey.exe", "DMI.dll" })
                File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, f), Path.Combine(install, f));
            File.Move(FakeProgram(dir, "handkeycontrol.exe"), Path.Combine(install, "handkeycontrol.exe"));

            // Started from another folder: the bare name is found beside Stop_handkey.exe.
            Process stop = StartMono(Path.Combine(install, "Stop_handkey.exe"), "RESTART a b", dir);
            Assert.True(stop.WaitForExit(30000));

            // The arguments after RESTART reach the started program after "autostart", as one
            // space-joined line.
            Assert.Equal("autostart a b", WaitArgs(Path.Combine(install, "handkeycontrol.exe")));
            // Expects exactly one running handkeycontrol.exe, the one RESTART started.
            Assert.Equal(1, DMI.ProcessTools.KillProcess("handkeycontrol.exe"));
        }
    }
}
