/*
 * Reversibly encodes badge values for the encrypted columns of the BADGE table. crypt prefixes the
 * text with '1' and reads it as hexadecimal. It shifts and multiplies the value by amounts derived
 * from the sum of the character codes, reverses the digits when that sum is odd, and appends the
 * sum as four digits. decrypt undoes the same steps in reverse order.
 */
using System;
using DMI;

namespace MIVENIX
{
    /// <summary>
    /// Class correspondant a la table BADGE
    /// suivant 
    /// ALTER TABLE BADGE DROP NUM_CRP 
    /// ALTER TABLE BADGE DROP LU_CRP 
    /// ALTER TABLE BADGE ADD NUM_CRP BIGINT 
    /// ALTER TABLE BADGE ADD LU_CRP VARCHAR(18)
    /// </summary>
    public class CryptageTableBadge
    {
        /// <summary>
        /// Worked example: "25" becomes "125" with a sum of 152; 0x125 is 293, plus 304 is 597,
        /// times 304 is 181488. The digits are kept unreversed, giving "1814880152". Inputs over 12
        /// characters throw.
        /// </summary>
        public static string crypt(string badge)
        {
            if (badge == string.Empty)
                return string.Empty;

            if (badge.Length > 12)
                throw new System.Exception("12 caractères maxi");

            string val = "";
            // The leading '1' keeps leading zeros through the numeric round trip; decrypt drops it
            // again.
            badge = "1" + badge.ToUpper();
            Int64 offset = 0;
            for (int i = 0; i < badge.Length; i++)
                offset = offset + badge[i];

            Int64 li = DMIConvert.HexToDec64(badge);
            if (offset % 2 == 0)
                li = li + 2 * offset;
            else
                li = li + offset;

            // Only the first matching divisor applies. decrypt tests the divisors in the same
            // order, so both sides pick the same factor.
            if (offset % 5 == 0)
                li = li * offset;
            else if (offset % 4 == 0)
                li = li * (2 * offset);
            else if (offset % 3 == 0)
                li = li * (3 * offset);
            else if (offset % 2 == 0)
                li = li * (4 * offset);

            string num = li.ToString();
            if (offset % 2 == 0)
                val = num;
            else
                for (int i = num.Length - 1; i >= 0; i--)
                    val = val + num[i];

            // For hex input of at most 13 characters the sum stays far below 9999, so four digits
            // hold it fully.
            val = val + DMIString.padLeftOrTrunc(offset.ToString(), 4, '0');
            return val;
        }

        public static string decrypt(string value)
        {
            if (value == string.Empty)
                return string.Empty;

            string vretour;
            // Reads the offset back from the last four digits; its parity and divisors select the
            // same steps as in crypt.
            string mystr = value.Substring(value.Length - 4, 4);
            Int64 offset = Int64.Parse(mystr);
            mystr = value.Substring(0, value.Length - 4);
            Int64 myit = Int64.Parse(mystr);
            vretour = "";

            if (offset % 2 == 0)
                vretour = mystr;
            else
                for (int i = mystr.Length - 1; i >= 0; i--)
                    vretour = vretour + mystr[i];

            myit = Int64.Parse(vretour);
            
            if (offset % 5 == 0)
                myit = myit / offset;
            else if (offset % 4 == 0)
                myit = myit / (2 * offset);
            else if (offset % 3 == 0)
                myit = myit / (3 * offset);
            else if (offset % 2 == 0)
                myit = myit / (4 * offset);


            if (offset % 2 == 0)
                myit = myit - 2 * offset;
            else
                myit = myit - offset;
            string tmp = DMIConvert.Int64ToHex(myit);
            tmp = tmp.Substring(1, tmp.Length - 1).ToUpper();// si le numero est en 11 chifres il y a un 0 au début(en hexa aussi) il faut le supprimer
            return tmp;
        }


    }
}
