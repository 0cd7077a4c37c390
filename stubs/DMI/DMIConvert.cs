// Replacement for the DMI utility library (not part of the sources): conversions.
using System;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Text;

namespace DMI
{
    public static class DMIConvert
    {
        public static int boolToInt(bool value)
        {
            return value ? 1 : 0;
        }

        /// <summary>An amount with two decimals and a comma, as shown to the user ("3,50").</summary>
        public static string currencyToString(decimal value)
        {
            return value.ToString("0.00", CultureInfo.InvariantCulture).Replace('.', ',');
        }

        /// <summary>Reads an amount written with a comma, a point or the current culture's separator; an empty text is 0.</summary>
        public static decimal stringToDecimal(string value)
        {
            if (string.IsNullOrEmpty(value))
                return 0;
            return decimal.Parse(value.Trim().Replace(NumberFormatInfo.CurrentInfo.NumberDecimalSeparator, ".").Replace(',', '.'), NumberStyles.Number, CultureInfo.InvariantCulture);
        }

        /// <summary>Throws on a text that is not hexadecimal or does not fit an int.</summary>
        public static int HexToDec(string hex)
        {
            return checked((int)HexToDec64(hex));
        }

        public static long HexToDec64(string hex)
        {
            return Convert.ToInt64(hex, 16);
        }

        public static string DecToHex(int value)
        {
            return value.ToString("X");
        }

        /// <summary>Upper-case hexadecimal, not padded.</summary>
        public static string Int64ToHex(long value)
        {
            return value.ToString("X");
        }

        /// <summary>One byte per character (Latin-1), as the serial devices expect.</summary>
        public static byte[] stringToBytes(string value)
        {
            return Encoding.GetEncoding("iso-8859-1").GetBytes(value);
        }

        /// <summary>The image held in the bytes, or null when there are none.</summary>
        public static Image StreamToImage(byte[] bytes)
        {
            if (bytes == null || bytes.Length == 0)
                return null;
            return Image.FromStream(new MemoryStream(bytes));
        }
    }
}
