/*
 * Decrypte reverses a character-level scheme in two passes. First, each input character, taken
 * from the end, is shifted down by the digits already produced. Then the digit string is
 * de-interleaved in an order chosen by its last digit, which acts as the key.
 */
namespace MIVENIX
{
	public class Cryptage
	{
		public static string Decrypte(string val)
		{
			// The seed character takes part in the first subtraction and stays last in hexVal,
			// where the loop after this one drops it.
			string hexVal = "@";
			int cad;
			int j, i;
			for (i = val.Length - 1; i >= 0; i--)
			{
				cad = val[i] - 36;
				for (j = hexVal.Length - 1; j >= 0; j--)
				{
					cad -= hexVal[j] - 10;
					while (cad < 0)
						cad += 10;
				}
				hexVal = (char)(cad + 48) + hexVal;
			}

			string resultat = "";
			for (i = 0; i < hexVal.Length - 1; i++)
				resultat += hexVal[i];
			hexVal = resultat;

			// A key of 0–4 takes odd positions from the first half and even ones from the second;
			// 5–9 reverses that; any other value leaves resultat2 empty.
			int cle = hexVal[hexVal.Length - 1] - 48;
			string resultat2 = "";
			if (cle >= 0 & cle <= 4)
			{
				for (i = 1; i <= hexVal.Length; i++)
				{
					if ((i % 2) == 0)
						resultat2 += hexVal[hexVal.Length / 2 + i / 2 - 1];
					else
						resultat2 += hexVal[i / 2];
				}
			}
			else if (cle >= 5 & cle <= 9)
			{
				for (i = 1; i <= hexVal.Length; i++)
				{
					if ((i % 2) == 1)
						resultat2 += hexVal[hexVal.Length / 2 + i / 2 - 1];
					else
						resultat2 += hexVal[i / 2 - 1];
				}
			}
			string resultat3 = "";
			// The last character of resultat2 is dropped, spaces are removed, and the key digit is
			// appended back.
			for (i = 0; i < resultat2.Length - 1; i++)
				if (resultat2[i] != ' ')
					resultat3 += resultat2[i];
			resultat3 += (char)(cle + 48);

			return resultat3;
		}

		public static string Crypte(string val)
		{
			return val;
		}
	}
}
