/*
 * Extends SerialPort with the framing and transfer rules of a point-to-point link. Short messages
 * go through sendBuffer and waitReceiveBuffer, which wrap a payload between STX and ETX bytes.
 * Large payloads start with a 4-byte little-endian length that the receiver echoes back, then the
 * data. sendBigBuffer and receiveBigBuffer exchange an ACK for each 2048-byte block plus a final
 * one, while sendFile and receiveFile send the bytes with no ACKs. Both sides of a pair must be
 * used together. The data loops of the receive methods raise MIVENIXSerialTimeOutException on
 * timeout, but the length-echo waits have none.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO.Ports;
using System.IO;

namespace MIVENIX
{
    public class MIVENIXSerialPort : SerialPort
    {
        /// <summary>
        /// Default timeout used by waitReceiveBuffer, by the per-block ACK waits of sendBigBuffer
        /// and by waitReceiveACK when it is given 0.
        /// </summary>
        private int _timeOut_ms = 4000;
        private const int c_bufferSize = 2048;
        /// <summary>
        /// Setting STX or ETX to 0 makes sendBuffer leave that marker out.
        /// </summary>
        private byte _ETX = 0x03;
        public byte ETX
        {
            get { return this._ETX; }
            set { this._ETX = value; }
        }
        private byte _STX = 0x02;
        public byte STX
        {
            get { return this._STX; }
            set { this._STX = value; }
        }
        private byte _ACK = 0x06;
        public byte ACK
        {
            get { return this._ACK; }
            set { this._ACK = value; }
        }


        public MIVENIXSerialPort(string comNumber)
            : base(comNumber)
        {
        }

        /// <summary>
        /// Builds the port name from the number, e.g. 3 gives "COM3".
        /// </summary>
        public MIVENIXSerialPort(int comNumber)
            : base("COM" + comNumber.ToString())
        {
        }

        public MIVENIXSerialPort(int comNumber, int vSpeed)
            : base("COM" + comNumber.ToString())
        {
            this.BaudRate = vSpeed;
        }

        public void Write(byte[] buffer)
        {
            this.Write(buffer, 0, buffer.Length);
        }


        // Dernière methode fonctionnelle tenant compte de STX et ETX

        public byte[] waitReceiveBuffer()
        {
            // Bytes before STX are read one at a time and dropped. After STX every available byte
            // is read and copied up to the first ETX, and anything after that ETX in the same read
            // is discarded, so the payload must not contain the ETX byte.
            byte[] ret;
            bool fini = false;
            DateTime start = DateTime.Now;
            int loopCnt = 0;

            bool STXvu = false;

            MemoryStream stream = new MemoryStream();
            try
            {
                while (!fini)
                {
                    if (this.BytesToRead > 0)
                    {
                        if (!STXvu) // Recherche du STX
                        {
                            byte[] buffRead1 = new byte[1];
                            this.Read(buffRead1, 0, 1);
                            if (buffRead1[0] == this.STX) STXvu = true;
                        }
                        else
                        {
                            byte[] buffRead = new byte[this.BytesToRead];
                            this.Read(buffRead, 0, buffRead.Length);
                            int nbBytes = 0;
                            foreach (byte c in buffRead)
                            {
                                if (c == this.ETX)
                                {
                                    fini = true;
                                    break;
                                }
                                nbBytes++;
                            }

                            stream.Write(buffRead, 0, nbBytes);
                        }
                    }
                    else
                    {
                        // The clock is checked once every 52 idle passes (loopCnt must exceed 50).
                        // The timeout counts from the start of the call, not from the last byte
                        // received, and this branch does not sleep between passes.
                        if (loopCnt++ > 50)
                        {
                            loopCnt = 0;
                            if (start.AddMilliseconds(this._timeOut_ms).CompareTo(DateTime.Now) < 0)
                                throw new MIVENIXSerialTimeOutException("Erreur de communication avec le serveur");
                        }
                    }
                }
                ret = stream.ToArray();

            }
            finally
            {
                stream.Close();
            }

            return ret;
        }

        public string waitReceiveString()
        {
            byte[] buffer = this.waitReceiveBuffer();
            // Decodes the framed payload as UTF-8, matching sendString.
            return System.Text.Encoding.UTF8.GetString(buffer, 0, buffer.Length);
        }
        public bool waitReceiveACK(int v_timeOut_ms)
        {
            // 0 selects the 4000 ms default. ReadTimeout keeps this value for later reads on the
            // port. A timeout, an error or any byte other than ACK yields false, and such a byte
            // is consumed.
            if (v_timeOut_ms == 0) v_timeOut_ms = this._timeOut_ms;
            bool ret = false;
            try
            {
                this.ReadTimeout = v_timeOut_ms;
                ret = ReadByte() == ACK;
            }
            catch
            {
                ret = false;
            }
            return ret;
        }


        /// <summary>
        /// With the default markers, {0x41, 0x42} is sent as {0x02, 0x41, 0x42, 0x03}; the port is
        /// opened first if it is closed.
        /// </summary>
        public void sendBuffer(byte[] buffer)
        {
            int cnt = 0;
            int bufLength = buffer.Length;
            if (STX != 0x00) bufLength++;
            if (ETX != 0x00) bufLength++;

            byte[] buff = new byte[bufLength];
            cnt = 0;
            if (STX != 0x00)
            {
                buff[cnt] = STX;
                cnt++;
            }
            buffer.CopyTo(buff, cnt);
            if (ETX != 0x00) buff[buff.Length - 1] = ETX;
            if (!this.IsOpen) this.Open();

            this.Write(buff, 0, buff.Length);
        }

        public void sendString(string value)
        {
            sendBuffer(System.Text.Encoding.UTF8.GetBytes(value));
        }

        /// <summary>
        /// Sends a length header, waits for the echo, then sends the data in 2048-byte blocks, each
        /// followed by a wait for one ACK.
        /// </summary>
        public void sendBigBuffer(byte[] buf)
        {
            byte[] buff = buf;
            byte[] lengthBytes = new byte[4];
            // Little-endian length: 70000 gives {112, 17, 1, 0}, since 1*65536 + 17*256 + 112 =
            // 70000.
            lengthBytes[0] = (byte)((buff.Length) % 256);
            lengthBytes[1] = (byte)(((buff.Length) / 256) % 256);
            lengthBytes[2] = (byte)(((buff.Length / 256) / 256) % 256);
            lengthBytes[3] = (byte)(((buff.Length / 256) / 256) / 256);

            // Envoyer la taille
            this.Write(lengthBytes, 0, lengthBytes.Length);

            // Waits with no timeout for the echoed length, read into the same array; the bytes
            // are not compared with what was sent.
            while (this.BytesToRead < 4)
                System.Threading.Thread.Sleep(20);
            this.Read(lengthBytes, 0, 4);

            int cntEnvoi = 0;
            bool end = false;

            do
            {
                int temp = 0;
                // For 3000 bytes the blocks are 2048 and 952. When the length is an exact multiple
                // of 2048, the last pass sends a zero-byte block and still waits for an ACK, which
                // receiveBigBuffer's final ACK answers.
                if ((buf.Length - cntEnvoi) < c_bufferSize)
                {
                    temp = buf.Length - cntEnvoi;
                    end = true;
                }
                else
                {
                    temp = c_bufferSize;
                }
                byte[] buff2 = new byte[temp];
                Array.Copy(buf, cntEnvoi, buff2, 0, temp);
                cntEnvoi += temp;
                this.Write(buff2, 0, buff2.Length);
                // A missing ACK raises DMI.DMITimeOutException, not MIVENIXSerialTimeOutException.
                if (!this.waitReceiveACK(_timeOut_ms))
                    throw new DMI.DMITimeOutException("Délai attente ACK dépassé");
            } while (!end);

            // Drops any bytes still waiting in the input buffer once every block is acknowledged.
            this.DiscardInBuffer();
        }

        /// <summary>
        /// Counterpart of sendBigBuffer. The returned MemoryStream is positioned at its end, so a
        /// caller must seek to 0 before reading it; on failure it is closed and the exception
        /// rethrown.
        /// </summary>
        public MemoryStream receiveBigBuffer(int timeout_ms)
        {
            MemoryStream ms = new MemoryStream();

            try
            {
                int lengthBuf;
                byte[] lengthBytes = new byte[4];
                byte[] ackBytes = new byte[1] { ACK };

                // The wait for the length header has no timeout.
                while (this.BytesToRead < 4)
                    System.Threading.Thread.Sleep(20);
                this.Read(lengthBytes, 0, 4); // Première valeur : Taille
                lengthBuf = lengthBytes[3] * 16777216 + lengthBytes[2] * 65536 + lengthBytes[1] * 256 + lengthBytes[0];

                // Echoing the length releases the sender's wait for 4 bytes.
                this.Write(lengthBytes, 0, 4);

                int cntLus = 0;
                int cntLusReq = 0;
                DateTime start = DateTime.Now;
                int loopCnt = 0;

                while (cntLus < lengthBuf)
                {
                    int nbBytes = this.BytesToRead;
                    // Reads only once a full block is buffered or the rest fits in one block, so
                    // ACKs line up with the sender's 2048-byte blocks. An ACK goes out each time
                    // 2048 bytes have come in since the last one.
                    if ((nbBytes > 0) && ((nbBytes >= c_bufferSize) || ((lengthBuf - cntLus) <= c_bufferSize)))
                    {
                        byte[] buff = new byte[nbBytes];

                        int nbRead = this.Read(buff, 0, buff.Length);
                        cntLus += nbRead;
                        cntLusReq += nbRead;
                        if (cntLusReq >= c_bufferSize)
                        {
                            cntLusReq = 0; // Par mesure de précaution
                            this.Write(ackBytes, 0, ackBytes.Length);
                        }
                        ms.Write(buff, 0, nbRead);
                    }
                    else
                    {
                        // As in waitReceiveBuffer, the clock is checked every 52 idle passes,
                        // counting from the start of the data phase.
                        if (loopCnt++ > 50)
                        {
                            loopCnt = 0;
                            if (start.AddMilliseconds(timeout_ms).CompareTo(DateTime.Now) < 0)
                                throw new MIVENIXSerialTimeOutException("Erreur de communication avec le serveur");
                        }
                    }
                }

                // Final ACK, answering the sender's last block, zero-byte or not.
                this.Write(ackBytes, 0, ackBytes.Length);

                return ms;
            }
            catch
            {
                if (ms != null) ms.Close();
                throw;
            }
        }

        /// <summary>
        /// Uses the same length header and echo as sendBigBuffer, then sends the whole file in
        /// 2048-byte reads with no ACKs; pairs with receiveFile.
        /// </summary>
        public void sendFile(string filename)
        {
            FileStream aStream = new FileStream(filename, FileMode.Open);
            
            try
            {
            byte[] lengthBytes = new byte[4];
            lengthBytes[0] = (byte)((aStream.Length) % 256);
            lengthBytes[1] = (byte)(((aStream.Length) / 256) % 256);
            lengthBytes[2] = (byte)(((aStream.Length / 256) / 256) % 256);
            lengthBytes[3] = (byte)(((aStream.Length / 256) / 256) / 256);

            // Envoyer la taille
            this.Write(lengthBytes, 0, lengthBytes.Length);

            
            while (this.BytesToRead < 4)
                System.Threading.Thread.Sleep(20);
            this.Read(lengthBytes, 0, 4);

            int lus = 0;
            do
            {
                byte[] datas = new byte[c_bufferSize];
                lus = aStream.Read(datas, 0, c_bufferSize);
                if (lus > 0)
                    this.Write(datas, 0, lus);
            } while (lus > 0);
            }
            finally
            {
                aStream.Close();
            }
        }

        /// <summary>
        /// Replaces any existing file. After echoing the length it writes each available chunk and
        /// flushes it at once; unlike receiveBigBuffer, it sends no ACKs.
        /// </summary>
        public void receiveFile(string filename, int timeout_ms)
        {
            if (File.Exists(filename)) File.Delete(filename);
            FileStream aStream = new FileStream(filename, FileMode.Create);
            try
            {
                int lengthBuf;
                byte[] lengthBytes = new byte[4];
                while (this.BytesToRead < 4)
                    System.Threading.Thread.Sleep(20);
                this.Read(lengthBytes, 0, lengthBytes.Length); // Première valeur : Taille
                // Same little-endian decoding as receiveBigBuffer: {112, 17, 1, 0} gives 70000.
                lengthBuf = lengthBytes[3] * 16777216 + lengthBytes[2] * 65536 + lengthBytes[1] * 256 + lengthBytes[0];

                this.Write(lengthBytes, 0, lengthBytes.Length);

                int cntLus = 0;

                DateTime start = DateTime.Now;

                // A length of 0 ends the loop at once.
                while (cntLus < lengthBuf)
                {
                    int nbBytes = this.BytesToRead;
                    if (nbBytes > 0)
                    {
                        byte[] buff = new byte[nbBytes];

                        int nbRead = this.Read(buff, 0, buff.Length);
                        aStream.Write(buff, 0, nbRead);
                        aStream.Flush();
                        cntLus += nbRead;
                    }
                    else
                    {
                        // The timeout counts from the start of the data phase, not from the last
                        // byte, and timeout_ms 0 waits without limit; this loop does not sleep
                        // between checks.
                        if ((timeout_ms != 0) && (start.AddMilliseconds(timeout_ms).CompareTo(DateTime.Now) < 0))
                            throw new MIVENIXSerialTimeOutException("Délai d'attente dépassé");
                    }
                }
            }
            finally
            {
                aStream.Close();
            }
        }

        public override string ToString()
        {
            return this.PortName;
        }
    }

    /// <summary>
    /// Raised by the receive loops of MIVENIXSerialPort when their timeout expires.
    /// </summary>
    public class MIVENIXSerialTimeOutException : DMI.DMICommunicationTimeOutException
    {
        public MIVENIXSerialTimeOutException(string msg)
            : base(msg)
        {
        }

        public MIVENIXSerialTimeOutException()
            : base()
        { }
    }

}
