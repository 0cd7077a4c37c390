// Replacement for the DMI utility library (not part of the sources): string helpers.
using System.Globalization;
using System.Text;

namespace DMI
{
    public static class DMIString
    {
        /// <summary>Like Substring, but a length past the end of the text takes what there is.</summary>
        public static string SubString(string s, int start, int length)
        {
            if (s == null || start >= s.Length)
                return "";
            return s.Substring(start, System.Math.Min(length, s.Length - start));
        }

        public static bool isAlphaNum(char c)
        {
            return char.IsLetterOrDigit(c);
        }

        /// <summary>The text without its accents ("é" gives "e").</summary>
        public static string replaceAccent(string s)
        {
            StringBuilder result = new StringBuilder();
            foreach (char c in s.Normalize(NormalizationForm.FormD))
                if (CharUnicodeInfo.GetUnicodeCategory(c) != UnicodeCategory.NonSpacingMark)
                    result.Append(c);
            return result.ToString().Normalize(NormalizationForm.FormC);
        }

        /// <summary>The same as replaceAccent.</summary>
        public static string RemoveAccent(string s)
        {
            return replaceAccent(s);
        }

        /// <summary>The text with only its letters and digits.</summary>
        public static string DelNoAlphaNum(string s)
        {
            StringBuilder result = new StringBuilder();
            foreach (char c in s)
                if (isAlphaNum(c))
                    result.Append(c);
            return result.ToString();
        }

        /// <summary>Exactly n characters: padded on the left with pad, or cut.</summary>
        public static string padLeftOrTrunc(string s, int n, char pad)
        {
            return s.PadLeft(n, pad).Substring(0, n);
        }

        /// <summary>Exactly n characters: padded on the right with spaces, or cut.</summary>
        public static string padRightOrTrunc(string s, int n)
        {
            return (s ?? "").PadRight(n).Substring(0, n);
        }
    }
}
