using System;
using System.IO;
using System.Threading;
using MIVENIX;
using Xunit;

namespace Tests
{
    [Collection("database")]
    public class MIVENIXSerialPortTests
    {
        [Fact]
        public void FramedMessageWithItsAckThenBlocksThenAFile()
        {
            using (SerialDevice device = new SerialDevice(8, 9600))
            {
                device.Port.Close();
                MIVENIXSerialPort program = new MIVENIXSerialPort(8), peer = new MIVENIXSerialPort(device.Port.PortName);
                program.Open();
                peer.Open();
                byte[] data = new byte[5000];
                new Random(1).NextBytes(data);
                string file = Path.GetTempFileName(), copy = file + ".copy";
                File.WriteAllBytes(file, data);
                try
                {
                    program.sendString("0C0042é");
                    Assert.Equal("0C0042é", peer.waitReceiveString());
                    peer.Write(new byte[] { peer.ACK });
                    Assert.True(program.waitReceiveACK(1000));
                    Assert.False(program.waitReceiveACK(100));

                    Thread sender = new Thread(() => program.sendBigBuffer(data));
                    sender.Start();
                    Assert.Equal(data, peer.receiveBigBuffer(5000).ToArray());
                    Assert.True(sender.Join(5000));

                    sender = new Thread(() => program.sendFile(file));
                    sender.Start();
                    peer.receiveFile(copy, 5000);
                    Assert.True(sender.Join(5000));
                    Assert.Equal(data, File.ReadAllBytes(copy));
                }
                finally
                {
                    program.Close();
                    peer.Close();
                    File.Delete(file);
                    File.Delete(copy);
                }
            }
        }
    }
}
