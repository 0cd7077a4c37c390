/*
 * Holds the amount rounding mode read from an ini file, a shared static instance, the link between
 * Service values and their display names, and a null-date convention in which the zero-tick
 * DateTime means no date. Service names are looked up by array index, so each index has to equal
 * the Service value it names.
 */
using System;
using DMI;

namespace MIVENIX
{
    public class OCSCommon
    {
        public bool ArrondiVrai = false;
        public bool ArrondiVraiRemisePrincipe = false;


        public static OCSCommon OCS_Common = new OCSCommon();
		/// <summary>
		/// Index i is the name of Service i; both conversions below rely on this order.
		/// </summary>
		public static string[] servicesDesignation = {"Non défini",
																								"Restauration",
																								"Produits",
																								"Acces",
																								"Réservation",
																								"Cafeteria",
                                                                                                "Tout services",
                                                                                                "Photocopie",
                                                                                                "Boisson",
                                                                                                "Foyer",
                                                                                                "Retard"};

        public const string DuplexIniFileName = "duplex.ini";

        
        public OCSCommon()
        {
        }

        public void LoadFromIniFile(string fileName)
        {
            IniFile ini = new IniFile(fileName);
            string sect = "General";
            // "General" is tried first, then "general"; with neither, both flags keep their
            // values. Only the exact value "1" turns a flag on.
            if (!ini.SectionExists(sect)) sect = "general";
            if (ini.SectionExists(sect))
            {
                ArrondiVrai = ini.GetValue(sect, "ArrondiVrai") == "1";
                ArrondiVraiRemisePrincipe = ini.GetValue(sect, "ArrondiVraiRemisePrincipe") == "1";
            }
        }

        static decimal RoundCentime(decimal val)
        {
            // Decimal Math.Round sends halves to the even digit: 12.345 gives 12.34 and 12.355
            // gives 12.36.
            return Math.Round(val, 2);
        }
        static decimal TruncCentime(decimal val)
        {
            // Truncates toward negative infinity at the cent: 12.349 gives 12.34, 12.3499 too, and
            // -1.231 gives -1.24.
            return Math.Floor(val * 100)/100;
        }

        /// <summary>
        /// méthode d'aroronidr des montants, dépend du paramnettre ARRONDI_VRAI
        /// </summary>
        /// <param name="val"></param>
        /// <returns></returns>
        public decimal RoundCurrency(decimal val)
        {
            // With ArrondiVrai set, 2.675 gives 2.68; otherwise it is truncated to 2.67.
            if (this.ArrondiVrai) return RoundCentime(val);
            else return TruncCentime(val);
        }

        public static DateTime getNullDate()
        {
            return new DateTime(0);
        }
        public static bool isNullDate(DateTime value)
        {
            // Only DateTime.MinValue can be at or below zero ticks, so this matches exactly that
            // value.
            return value.CompareTo(getNullDate()) <= 0;
        }

		public static Service serviceFromString(String designation)
		{
			// Exact, case-sensitive match; an unknown name gives C_NoService.
			int val = Array.IndexOf(OCSCommon.servicesDesignation, designation);
			if (val >= 0) return (Service)val;
			return Service.C_NoService;
		}
		public static string serviceToString(Service service)
		{
			// A Service value outside the array's range throws IndexOutOfRangeException.
			return OCSCommon.servicesDesignation[(int)service];
		}
    }
}
