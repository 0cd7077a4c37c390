// Replacement for the DMI utility library (not part of the sources): an ini file held in memory.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace DMI
{
    /// <summary>
    /// Reads the whole file when built (a missing file gives an empty one); changes stay in memory
    /// until Save, which writes every section back. Section and key names ignore case, as on Windows.
    /// </summary>
    public class IniFile
    {
        readonly string fileName;
        readonly List<KeyValuePair<string, List<KeyValuePair<string, string>>>> sections = new List<KeyValuePair<string, List<KeyValuePair<string, string>>>>();

        public IniFile(string fileName)
        {
            this.fileName = fileName;
            if (!File.Exists(fileName))
                return;
            List<KeyValuePair<string, string>> keys = null;
            foreach (string raw in File.ReadAllLines(fileName, Encoding.Default))
            {
                string line = raw.Trim();
                if (line.StartsWith("[") && line.EndsWith("]"))
                    keys = Section(line.Substring(1, line.Length - 2).Trim(), true);
                else if (keys != null && line.IndexOf('=') > 0 && !line.StartsWith(";"))
                    keys.Add(new KeyValuePair<string, string>(line.Substring(0, line.IndexOf('=')).Trim(), line.Substring(line.IndexOf('=') + 1).Trim()));
            }
        }

        List<KeyValuePair<string, string>> Section(string name, bool create)
        {
            foreach (KeyValuePair<string, List<KeyValuePair<string, string>>> s in sections)
                if (string.Equals(s.Key, name, StringComparison.OrdinalIgnoreCase))
                    return s.Value;
            if (!create)
                return null;
            List<KeyValuePair<string, string>> keys = new List<KeyValuePair<string, string>>();
            sections.Add(new KeyValuePair<string, List<KeyValuePair<string, string>>>(name, keys));
            return keys;
        }

        public bool SectionExists(string section)
        {
            return Section(section, false) != null;
        }

        /// <summary>The value, or "" when the key is not there.</summary>
        public string GetValue(string section, string key)
        {
            return GetValue(section, key, "");
        }

        public string GetValue(string section, string key, string defaultValue)
        {
            List<KeyValuePair<string, string>> keys = Section(section, false);
            if (keys != null)
                foreach (KeyValuePair<string, string> k in keys)
                    if (string.Equals(k.Key, key, StringComparison.OrdinalIgnoreCase))
                        return k.Value;
            return defaultValue;
        }

        public void SetValue(string section, string key, string value)
        {
            List<KeyValuePair<string, string>> keys = Section(section, true);
            for (int i = 0; i < keys.Count; i++)
                if (string.Equals(keys[i].Key, key, StringComparison.OrdinalIgnoreCase))
                {
                    keys[i] = new KeyValuePair<string, string>(keys[i].Key, value);
                    return;
                }
            keys.Add(new KeyValuePair<string, string>(key, value));
        }

        public void RemoveSection(string section)
        {
            sections.RemoveAll(s => string.Equals(s.Key, section, StringComparison.OrdinalIgnoreCase));
        }

        public void Save()
        {
            StringBuilder text = new StringBuilder();
            foreach (KeyValuePair<string, List<KeyValuePair<string, string>>> s in sections)
            {
                text.Append("[" + s.Key + "]" + Environment.NewLine);
                foreach (KeyValuePair<string, string> k in s.Value)
                    text.Append(k.Key + "=" + k.Value + Environment.NewLine);
                text.Append(Environment.NewLine);
            }
            File.WriteAllText(fileName, text.ToString(), Encoding.Default);
        }
    }
}
