/*
 * Runs two MIVENIXSerialPort ends against each other over a relay. The test closes both
 * SerialDevice ports, reopens their names as plain SerialPorts, and Line copies bytes between them
 * in each direction on background threads. Over that link it checks a framed string with its
 * single ACK, a 5000-byte buffer and then a file. Each send runs on a second thread while the test
 * thread receives.
 */
using System;
using System.IO;
using System.IO.Ports;
using System.Threading;
using MIVENIX;
using Xunit;

namespace Tests
{
    [Collection("database")]
    public class MIVENIXSerialPortTests
    {
        /// <summary>
        /// One way of a 9600-baud line: what is written on one end reaches the other a few bytes
        /// at a time, with a short pause between them.
        /// </summary>
        static void Line(SerialPort from, SerialPort to)
        {
            new Thread(() =>
            {
                try
                {
                    // At most 3 bytes per read with a 1 ms pause, so 5000 bytes cross in about
                    // 1667 chunks.
                    byte[] bytes = new byte[3];
                    while (from.IsOpen)
                        if (from.BytesToRead == 0)
                            Thread.Sleep(1);
                        else
                        {
                            to.Write(bytes, 0, from.Read(bytes, 0, bytes.Length));
                            Thread.Sleep(1);
                        }
                }
                catch (Exception) { }
            }) { IsBackground = true }.Start();
        }

        [Fact]
        public void FramedMessageWithItsAckThenBlocksThenAFile()
        {
            using (SerialDevice device = new SerialDevice(8, 9600))
            using (SerialDevice peerDevice = new SerialDevice(10, 9600))
            {
                // Closed so their port names can be opened again by the SerialPorts below.
                device.Port.Close();
                peerDevice.Port.Close();
                SerialPort line = new SerialPort(device.Port.PortName, 9600), peerLine = new SerialPort(peerDevice.Port.PortName, 9600);
                line.Open();
                peerLine.Open();
                Line(line, peerLine);
                Line(peerLine, line);
                MIVENIXSerialPort program = new MIVENIXSerialPort(8), peer = new MIVENIXSerialPort(10);
                program.Open();
                peer.Open();
                byte[] data = new byte[5000];
                new Random(1).NextBytes(data);
                string file = Path.GetTempFileName(), copy = file + ".copy";
                File.WriteAllBytes(file, data);
                try
                {
                    // The accented character checks that a non-ASCII character survives the round
                    // trip.
                    program.sendString("0C0042é");
                    Assert.Equal("0C0042é", peer.waitReceiveString());
                    peer.Write(new byte[] { peer.ACK });
                    Assert.True(program.waitReceiveACK(1000));
                    // Only one ACK was written, so a second wait must fail after 100 ms.
                    Assert.False(program.waitReceiveACK(100));

                    Exception failure = null;
                    // An exception on this thread would not fail the test, so it is stored in
                    // failure and asserted after Join.
                    Thread sender = new Thread(() => { try { program.sendBigBuffer(data); } catch (Exception ex) { failure = ex; } });
                    sender.Start();
                    Assert.Equal(data, peer.receiveBigBuffer(20000).ToArray());
                    Assert.True(sender.Join(20000));
                    Assert.Null(failure);

                    // This sender records no exception; the check is that it finishes within 20000
                    // ms and that the copy matches.
                    sender = new Thread(() => program.sendFile(file));
                    sender.Start();
                    peer.receiveFile(copy, 20000);
                    Assert.True(sender.Join(20000));
                    Assert.Equal(data, File.ReadAllBytes(copy));
                }
                finally
                {
                    program.Close();
                    peer.Close();
                    line.Close();
                    peerLine.Close();
                    File.Delete(file);
                    File.Delete(copy);
                }
            }
        }
    }
}
