using System;
using System.Diagnostics;
using System.IO;
using System.IO.Ports;
using System.Text;
using System.Threading;
using Xunit;

namespace Tests
{
    /// <summary>
    /// A serial device played on the DEVn end of a pty pair (stubs/serial/ports.sh) while the code
    /// under test opens COMn in the current folder, which the device makes a folder of its own
    /// (the tests that use one are in the "database" collection, so one at a time).
    /// </summary>
    public sealed class SerialDevice : IDisposable
    {
        static readonly string folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "serial" + Process.GetCurrentProcess().Id)).FullName;
        readonly int com;
        readonly string previousFolder = Environment.CurrentDirectory;
        public readonly SerialPort Port;

        readonly StringBuilder received = new StringBuilder();

        /// <summary>The device; with an answer, it sends that byte after each frame it receives (ETX).</summary>
        public SerialDevice(int com, int baud, int answer = -1)
        {
            this.com = com;
            string script = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "..", "stubs", "serial", "ports.sh");
            Process.Start(new ProcessStartInfo("bash", "\"" + script + "\" " + com) { UseShellExecute = false, WorkingDirectory = folder }).WaitForExit();
            Environment.CurrentDirectory = folder;
            Port = new SerialPort(Path.Combine(folder, "DEV" + com), baud);
            Port.Open();
            new Thread(() =>
            {
                try
                {
                    for (; Port.IsOpen; Thread.Sleep(10))
                        while (Port.BytesToRead > 0)
                        {
                            int b = Port.ReadByte();
                            lock (received)
                                received.Append((char)b);
                            if (b == 3 && answer >= 0)
                                Port.Write(new byte[] { (byte)answer }, 0, 1);
                        }
                }
                catch (Exception) { }
            }) { IsBackground = true }.Start();
        }

        /// <summary>What the device received, one byte a character, once it holds expected or the time is out.</summary>
        public string Received(string expected, int ms = 8000)
        {
            for (DateTime end = DateTime.Now.AddMilliseconds(ms); DateTime.Now < end && !Text.Contains(expected); )
                Thread.Sleep(20);
            return Text;
        }

        public string Text
        {
            get { lock (received) return received.ToString(); }
        }

        public void Dispose()
        {
            Port.Close();
            Environment.CurrentDirectory = previousFolder;
            Process.Start("pkill", "-f \"" + Path.Combine(folder, "COM" + com) + "\"").WaitForExit();
        }
    }
}
