using System;
using System.Diagnostics;
using System.IO;
using System.IO.Ports;
using System.Text;
using System.Threading;
using Xunit;

namespace Tests
{
    /// <summary>The tests that open serial ports run one after the other, in the folder of the ports.</summary>
    [CollectionDefinition("serial", DisableParallelization = true)]
    public class SerialCollection
    {
    }

    /// <summary>
    /// A serial device played on the DEVn end of a pty pair (stubs/serial/ports.sh) while the code
    /// under test opens COMn in the current folder, which the device makes a folder of its own.
    /// </summary>
    public sealed class SerialDevice : IDisposable
    {
        static readonly string folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "serial" + Process.GetCurrentProcess().Id)).FullName;
        readonly int com;
        readonly string previousFolder = Environment.CurrentDirectory;
        public readonly SerialPort Port;

        public SerialDevice(int com, int baud)
        {
            this.com = com;
            string script = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "..", "stubs", "serial", "ports.sh");
            Process.Start(new ProcessStartInfo("bash", "\"" + script + "\" " + com) { UseShellExecute = false, WorkingDirectory = folder }).WaitForExit();
            Environment.CurrentDirectory = folder;
            Port = new SerialPort(Path.Combine(folder, "DEV" + com), baud);
            Port.Open();
        }

        /// <summary>What the device received, one byte a character, until the text holds expected or the time is out.</summary>
        public string Received(string expected, int ms = 5000)
        {
            StringBuilder text = new StringBuilder();
            for (DateTime end = DateTime.Now.AddMilliseconds(ms); DateTime.Now < end && !text.ToString().Contains(expected); Thread.Sleep(20))
                while (Port.BytesToRead > 0)
                    text.Append((char)Port.ReadByte());
            return text.ToString();
        }

        public void Dispose()
        {
            Port.Close();
            Environment.CurrentDirectory = previousFolder;
            Process.Start("pkill", "-f \"" + Path.Combine(folder, "COM" + com) + "\"").WaitForExit();
        }
    }
}
