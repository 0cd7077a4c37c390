// Replacement for the DMI utility library (not part of the sources): comparisons, amounts and
// the older SQL format helpers.
using System;

namespace DMI
{
    public static class DMICompare
    {
        public static bool In(int value, params int[] list)
        {
            return Array.IndexOf(list, value) >= 0;
        }

        /// <summary>Compares as numbers, so a SMALLINT read as Int16 is found among ints.</summary>
        public static bool In(object value, params int[] list)
        {
            return value != null && value != DBNull.Value && In(Convert.ToInt32(value), list);
        }
    }

    public static class DMICurrency
    {
        /// <summary>Rounded to the cent.</summary>
        public static decimal RoundCentime(decimal value)
        {
            return Math.Round(value, 2);
        }
    }

    public static class DMISQLFormat
    {
        /// <summary>Quoted text.</summary>
        public static string toSQL(string s)
        {
            return DMIFirebird.quotedStr(s);
        }

        /// <summary>"null" for 0, else the number.</summary>
        public static string NullIfZero(int value)
        {
            return value == 0 ? "null" : value.ToString();
        }

        /// <summary>"1" or "0".</summary>
        public static string boolToString(bool value)
        {
            return value ? "1" : "0";
        }

        public static int boolToInt(bool value)
        {
            return value ? 1 : 0;
        }
    }
}
