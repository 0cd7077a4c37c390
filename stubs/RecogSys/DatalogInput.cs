// Stand-in for the hand reader SDK (RecogSys.RdrAccess), not the real one: how a run presents
// hands to the readers in memory.
using System;
using System.IO;

namespace RecogSys.RdrAccess
{
    /// <summary>
    /// The file that the environment variable RECOGSYS_INPUT names holds what happens at the
    /// readers, one line each: "&lt;bus&gt; &lt;event&gt; &lt;user&gt; [score]", the event being good_pass,
    /// enrolled, deleted, insufficient_score or lockout (e.g. "1 good_pass 12345"). A status
    /// request reads the lines appended since, empties the file and puts each entry into the
    /// datalog of the readers at that bus address, stamped with the time it is read; enrolled
    /// also stores the user on the reader (with a new template), deleted removes it.
    /// </summary>
    internal static class DatalogInput
    {
        public const string Setting = "RECOGSYS_INPUT";

        static readonly object sync = new object();

        public static void Read()
        {
            string file = Environment.GetEnvironmentVariable(Setting);
            if (string.IsNullOrEmpty(file))
                return;
            lock (sync)
            {
                string text;
                try
                {
                    using (FileStream stream = new FileStream(file, FileMode.Open, FileAccess.ReadWrite, FileShare.ReadWrite | FileShare.Delete))
                    {
                        if (stream.Length == 0)
                            return;
                        long length = stream.Length;
                        text = new StreamReader(stream).ReadToEnd();
                        if (stream.Length == length)
                            stream.SetLength(0);
                    }
                }
                catch (IOException)
                {
                    return;
                }
                foreach (string line in text.Split('\n'))
                    Add(line.Trim());
            }
        }

        static void Add(string line)
        {
            if (line == "")
                return;
            string[] words = line.Split(new char[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
            byte bus;
            long user;
            int score = 0;
            RSI_DATALOG_FORMAT format;
            if (words.Length < 3 || !byte.TryParse(words[0], out bus) || !long.TryParse(words[2], out user)
                || !Format(words[1], out format) || (words.Length > 3 && !int.TryParse(words[3], out score)))
            {
                Console.WriteLine("[hand reader stand-in] " + Setting + ": line not understood: " + line);
                return;
            }
            bool found = false;
            lock (CRsiNetwork.attached)
                foreach (CRsiReader reader in CRsiNetwork.attached.ToArray())
                    if (reader.GetAddress() == bus)
                    {
                        reader.AddEntry(format, user.ToString(), score);
                        found = true;
                    }
            if (!found)
                Console.WriteLine("[hand reader stand-in] no reader at bus " + bus + ": " + line);
        }

        static bool Format(string word, out RSI_DATALOG_FORMAT format)
        {
            switch (word)
            {
                case "good_pass": format = RSI_DATALOG_FORMAT.fgb8_dlog_good_pass; return true;
                case "enrolled": format = RSI_DATALOG_FORMAT.fgb8_dlog_enrolled_fgp; return true;
                case "deleted": format = RSI_DATALOG_FORMAT.fgb8_dlog_deleted_fgp; return true;
                case "insufficient_score": format = RSI_DATALOG_FORMAT.fgb8_dlog_insuffficient_score; return true;
                case "lockout": format = RSI_DATALOG_FORMAT.fgb8_dlog_lockouted_fgp; return true;
            }
            format = RSI_DATALOG_FORMAT.fgb8_dlog_good_pass;
            return false;
        }
    }
}
