// Replacement for the DMI utility library (not part of the sources): an extensible key/value
// text carried inside the wire records.
using System.Collections.Generic;
using System.Text;

namespace DMI
{
    /// <summary>
    /// Written as "key=value;key=value;"; '\', ';' and '=' inside a key or value are escaped with '\'.
    /// A text written by ToString gives the same keys and values back.
    /// </summary>
    public class Complement
    {
        readonly Dictionary<string, string> values = new Dictionary<string, string>();
        readonly List<string> order = new List<string>();

        public Complement()
        {
        }

        public Complement(string text)
        {
            if (text == null)
                return;
            StringBuilder part = new StringBuilder();
            string key = null;
            for (int i = 0; i < text.Length; i++)
            {
                char c = text[i];
                if (c == '\\' && i + 1 < text.Length)
                    part.Append(text[++i]);
                else if (c == '=' && key == null)
                {
                    key = part.ToString();
                    part.Length = 0;
                }
                else if (c == ';')
                {
                    if (key != null)
                        setValue(key, part.ToString());
                    key = null;
                    part.Length = 0;
                }
                else
                    part.Append(c);
            }
            if (key != null)
                setValue(key, part.ToString());
        }

        public bool keyExists(string key)
        {
            return values.ContainsKey(key);
        }

        /// <summary>The value, or null when the key is not there.</summary>
        public string getValue(string key)
        {
            string value;
            return values.TryGetValue(key, out value) ? value : null;
        }

        public void setValue(string key, string value)
        {
            if (!values.ContainsKey(key))
                order.Add(key);
            values[key] = value ?? "";
        }

        /// <summary>Stores "1" or "0".</summary>
        public void setValue(string key, bool value)
        {
            setValue(key, value ? "1" : "0");
        }

        static string Escape(string s)
        {
            return s.Replace("\\", "\\\\").Replace(";", "\\;").Replace("=", "\\=");
        }

        public override string ToString()
        {
            StringBuilder text = new StringBuilder();
            foreach (string key in order)
                text.Append(Escape(key) + "=" + Escape(values[key]) + ";");
            return text.ToString();
        }
    }
}
