// Stand-in for the hand reader SDK (RecogSys.RdrAccess), not the real one: a hand reader held in
// memory, with its users, its data banks, its status and datalog; what it shows, its beeps and
// its door output are written to the console. Hands are presented through DatalogInput.
using System;
using System.Collections.Generic;

namespace RecogSys.RdrAccess
{
    public class CRsiReader
    {
        /// <summary>A datalog entry and the score of its hand.</summary>
        class Entry
        {
            public RSI_DATALOG log;
            public int score;
        }

        static readonly Random random = new Random();

        internal CRsiNetwork network;
        byte _address = 255;
        string _name = "";
        readonly SortedDictionary<long, RSI_USER_RECORD> users = new SortedDictionary<long, RSI_USER_RECORD>();
        readonly Queue<Entry> datalog = new Queue<Entry>();
        Entry _lastEntry;

        public CRsiReader()
        {
        }

        public CRsiReader(CRsiNetwork network, byte addr)
        {
            _address = addr;
            network.Attach(this);
        }

        /// <summary>255: not set.</summary>
        public byte GetAddress()
        {
            return _address;
        }

        public void SetAddress(byte addr)
        {
            _address = addr;
        }

        public CRsiNetwork GetNetwork()
        {
            return network;
        }

        public void SetName(string name)
        {
            _name = name;
        }

        public void Dispose()
        {
            if (network != null)
                network.Detach(this);
        }

        /// <summary>The decimal digits of len BCD bytes, without the leading zeros.</summary>
        public static unsafe string BCDtoString(byte* p, int len)
        {
            string digits = "";
            for (int i = 0; i < len; i++)
                digits += (char)('0' + (p[i] >> 4)) + "" + (char)('0' + (p[i] & 0x0F));
            digits = digits.TrimStart('0');
            return digits == "" ? "0" : digits;
        }

        /// <summary>The digits of the text, two a byte; an odd count gets a leading 0.</summary>
        public static byte[] StringToBCD(string s)
        {
            string digits = "";
            foreach (char c in s)
                if (char.IsDigit(c))
                    digits += c;
            if (digits.Length % 2 == 1)
                digits = "0" + digits;
            byte[] bcd = new byte[digits.Length / 2];
            for (int i = 0; i < bcd.Length; i++)
                bcd[i] = (byte)(((digits[2 * i] - '0') << 4) | (digits[2 * i + 1] - '0'));
            return bcd;
        }

        /// <summary>The reader answers while it is attached to a line that is created.</summary>
        bool Answers
        {
            get { return network != null && network.Answers; }
        }

        void Say(string text)
        {
            Console.WriteLine("[hand reader " + _name + " - " + network.name + " bus " + _address + "] " + text);
        }

        static long Key(string id)
        {
            return long.Parse(id.Trim());
        }

        /// <summary>Adds what DatalogInput read for this reader, stamped with the time it is read.</summary>
        internal void AddEntry(RSI_DATALOG_FORMAT format, string user, int score)
        {
            lock (this)
            {
                if (format == RSI_DATALOG_FORMAT.fgb8_dlog_enrolled_fgp)
                {
                    RSI_USER_RECORD record = new RSI_USER_RECORD();
                    record.pID.SetID(user);
                    byte[] template = new byte[9];
                    random.NextBytes(template);
                    record.pTemplateVector.Set(template);
                    users[Key(user)] = record;
                }
                else if (format == RSI_DATALOG_FORMAT.fgb8_dlog_deleted_fgp)
                    users.Remove(Key(user));
                DateTime now = DateTime.Now;
                Entry entry = new Entry();
                entry.log = new RSI_DATALOG();
                entry.log.format = format;
                entry.log.pOperand.SetID(user);
                entry.log.pTimestamp = TimeDate(now);
                entry.score = score;
                datalog.Enqueue(entry);
                Say("datalog " + format + " user " + user + " at " + now.ToString("HH:mm:ss"));
            }
        }

        static RSI_TIME_DATE TimeDate(DateTime d)
        {
            RSI_TIME_DATE t = new RSI_TIME_DATE();
            t.second = (byte)d.Second;
            t.minute = (byte)d.Minute;
            t.hour = (byte)d.Hour;
            t.day = (byte)d.Day;
            t.month = (byte)d.Month;
            t.year = (byte)(d.Year - 2000);
            return t;
        }

        static void Copy(RSI_DATALOG from, RSI_DATALOG to)
        {
            to.format = from.format;
            to.pOperand.SetID(from.pOperand.GetID());
            to.pTimestamp = from.pTimestamp;
        }

        static RSI_USER_RECORD Copy(RSI_USER_RECORD from, RSI_USER_RECORD to)
        {
            to.pID.SetID(from.pID.GetID());
            to.authorityLevel = from.authorityLevel;
            to.rejectThreshold = from.rejectThreshold;
            to.timeZone = from.timeZone;
            to.pTemplateVector.Set(from.pTemplateVector.Get());
            return to;
        }

        public int CmdGetStatus(RSI_STATUS status)
        {
            if (!Answers)
                return 0;
            DatalogInput.Read();
            lock (this)
            {
                status.length = 46;
                status.dlog_rdy = datalog.Count;
            }
            return 1;
        }

        public int CmdPutTime(RSI_TIME_DATE time)
        {
            if (!Answers)
                return 0;
            Say(string.Format("clock set to {0:00}/{1:00}/20{2:00} {3:00}:{4:00}:{5:00}", time.day, time.month, time.year, time.hour, time.minute, time.second));
            return 1;
        }

        /// <summary>Takes the oldest entry out of the datalog; 0 when it is empty.</summary>
        public int CmdGetDatalog(RSI_DATALOG log)
        {
            if (!Answers)
                return 0;
            lock (this)
            {
                if (datalog.Count == 0)
                    return 0;
                _lastEntry = datalog.Dequeue();
                Copy(_lastEntry.log, log);
            }
            return 1;
        }

        /// <summary>The entry last taken, again.</summary>
        public int CmdGetPreviousDatalog(RSI_DATALOG log)
        {
            if (!Answers || _lastEntry == null)
                return 0;
            Copy(_lastEntry.log, log);
            return 1;
        }

        /// <summary>The score and user of the hand of the entry last taken; 0 before any.</summary>
        public int CmdGetResults(RSI_RESULTS results)
        {
            if (!Answers || _lastEntry == null)
                return 0;
            results.score = _lastEntry.score;
            results.pID.SetID(_lastEntry.log.pOperand.GetID());
            return 1;
        }

        public int CmdGetReaderInfo(RSI_READER_INFO info)
        {
            if (!Answers)
                return 0;
            lock (this)
                info.usersEnrolled = users.Count;
            // The serial number here is derived from the bus address (address 3 gives 1003), and
            // the memory option is fixed, rather than read from the reader.
            info.sn = 1000 + _address;
            info.memory = RSI_MEMORY_OPTIONS.RSI_MEMORY_640K;
            return 1;
        }

        /// <summary>
        /// Bank index holds users 256*index to 256*index+255 in 16-byte records: the BCD user
        /// number (5 bytes), the template (9), reject/10*8 + authority level, 0; 0xFF after the last.
        /// </summary>
        public int CmdGetDataBank(ushort index, CRsiDataBank bank)
        {
            if (!Answers)
                return 0;
            byte[] data = new byte[4096];
            for (int i = 0; i < data.Length; i++)
                data[i] = 0xFF;
            lock (this)
            {
                if (index * 256 >= users.Count && index > 0)
                    return 0;
                int n = 0;
                foreach (RSI_USER_RECORD user in users.Values)
                {
                    if (n >= index * 256 && n < (index + 1) * 256)
                    {
                        int at = (n - index * 256) * 16;
                        byte[] id = StringToBCD(user.pID.GetID());
                        for (int i = 0; i < 5; i++)
                            data[at + i] = i < 5 - id.Length ? (byte)0 : id[i - (5 - id.Length)];
                        Array.Copy(user.pTemplateVector.Get(), 0, data, at + 5, 9);
                        data[at + 14] = (byte)(user.rejectThreshold / 10 * 8 + (int)user.authorityLevel);
                        data[at + 15] = 0;
                    }
                    n++;
                }
            }
            bank.Set(data);
            return 1;
        }

        /// <summary>Bank 0 replaces every user; the next banks add theirs.</summary>
        public unsafe int CmdPutDataBank(ushort index, CRsiDataBank bank)
        {
            if (!Answers)
                return 0;
            byte[] data = bank.Get();
            lock (this)
            {
                if (index == 0)
                    users.Clear();
                for (int at = 0; at + 16 <= data.Length && data[at] != 0xFF; at += 16)
                {
                    RSI_USER_RECORD user = new RSI_USER_RECORD();
                    fixed (byte* p = &data[at])
                        user.pID.SetID(BCDtoString(p, 5));
                    byte[] template = new byte[9];
                    Array.Copy(data, at + 5, template, 0, 9);
                    user.pTemplateVector.Set(template);
                    user.rejectThreshold = (ushort)(data[at + 14] / 8 * 10);
                    user.authorityLevel = (RSI_AUTHORITY_LEVEL)(data[at + 14] % 8);
                    users[Key(user.pID.GetID())] = user;
                }
                Say("data bank " + index + " written, " + users.Count + " users");
            }
            return 1;
        }

        public int CmdGetUser(RSI_ID id, RSI_USER_RECORD record)
        {
            if (!Answers)
                return 0;
            RSI_USER_RECORD user;
            lock (this)
                if (!users.TryGetValue(Key(id.GetID()), out user))
                    return 0;
            Copy(user, record);
            return 1;
        }

        public int CmdPutUserRecord(RSI_USER_RECORD record)
        {
            if (!Answers)
                return 0;
            lock (this)
                users[Key(record.pID.GetID())] = Copy(record, new RSI_USER_RECORD());
            Say("user " + record.pID.GetID() + " written");
            return 1;
        }

        public int CmdRemoveUser(string id)
        {
            if (!Answers)
                return 0;
            lock (this)
                if (!users.Remove(Key(id)))
                    return 0;
            Say("user " + id + " removed");
            return 1;
        }

        public int CmdPutDisplayMessage(RSI_DISPLAY_MESSAGE message)
        {
            if (!Answers)
                return 0;
            string text = message.pMsg.Get().PadRight(32);
            Say("display \"" + text.Substring(0, 16) + "\" / \"" + text.Substring(16) + "\""
                + (message.pUserSpecificUnion.halfsecs > 0 ? " for " + message.pUserSpecificUnion.halfsecs / 2.0 + " s" : ""));
            return 1;
        }

        public int CmdBeep(ushort count, ushort tone)
        {
            if (!Answers)
                return 0;
            Say("beep " + count + " x tone " + tone);
            return 1;
        }

        public int CmdEnterIdleMode()
        {
            if (!Answers)
                return 0;
            Say("idle mode (hands not read)");
            return 1;
        }

        public int CmdExitIdleMode()
        {
            if (!Answers)
                return 0;
            Say("idle mode left");
            return 1;
        }

        public int CmdOutputControl(RSI_OUTPUT_STATE state)
        {
            if (!Answers)
                return 0;
            Say(state == RSI_OUTPUT_STATE.RSI_UNLOCK_FOR_USER_SETTING ? "door output: unlocked" : "door output: relocked");
            return 1;
        }

        public int CmdCalibrate()
        {
            return Answers ? 1 : 0;
        }

        /// <summary>
        /// The data argument is ignored and left as the caller passed it; the real SDK fills it
        /// with what the reader returns.
        /// </summary>
        public int CmdGetCalibrationData(RSI_CALIBRATION_DATA data)
        {
            return Answers ? 1 : 0;
        }

        public int CmdGetSetup(RSI_SETUP_DATA setup)
        {
            // The setup is not read from any device: every answering reader reports a threshold of
            // 100 and an ID length of 10, and the other fields of setup are left untouched.
            if (!Answers)
                return 0;
            setup.threshold = 100;
            setup.idLength = 10;
            return 1;
        }
    }

    public class CRsiHandReader : CRsiReader
    {
        public CRsiHandReader()
        {
        }

        public CRsiHandReader(CRsiNetwork network, byte addr) : base(network, addr)
        {
        }
    }
}
