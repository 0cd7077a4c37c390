/*
 * Carries the outcome of deleting a reservation: the result, an access code, the meal date, the
 * service balance and whether to show that balance. Serialize packs every field as a key/value
 * pair in a Complement and writes it as one string. Deserialize reads that string back and sets
 * only the keys present, so missing keys keep their defaults. ToString turns the result into a
 * French message and adds a balance line when displaySolde is set.
 */
using System;
using System.IO;
using DMI;

namespace MIVENIX
{
    public class ResaDeletedInfos : SerializableDMI
    {
        /// <summary>
        /// resultToString uses the int value as an index into _code, so members and texts must stay
        /// aligned: 0 maps to "", 1 (OK) to "réservation supprimée", and so on up to 4. A
        /// deserialized number above 4 makes resultToString throw IndexOutOfRangeException.
        /// </summary>
        public enum Result {notDefined=0,OK,resa_closed,resa_not_found,other_erreur = 4 }
        public Result result;
        public DateTime date_repas_resa = DMIDateTime.dateZero();
        public codeAcces codeRetour;
        public decimal soldeService;
        public bool displaySolde;
        private static String[] _code= {"",
                                 "réservation supprimée",
                                 "réservation fermée",
                                 "réservation non trouvée",
                                 "Erreur non définie"};

        public int getVersionSerialisation() { return _versionSerialisation; }
        public void setVersionSerialisation(int value) { _versionSerialisation = value; }
        private static int _versionClass = 1;
        private int _versionSerialisation = _versionClass;

        public ResaDeletedInfos()
        {
        }

        public string resultToString()
        {
            return _code[(int)result];
        }

		public override string ToString()
        {
			if (result==Result.OK)
				return "La réservation du '" + DMIDateTime.getFrenchJourMonthShort(this.date_repas_resa)
					+ "' a été supprimée" + DMIFunctions.IfThen(displaySolde, DMIFunctions.newLine()
					+ "Solde : " + DMIConvert.currencyToString(soldeService) + " €", "");
			else return "Réservation non supprimée " + DMIFunctions.newLine()
					+ resultToString() + DMIFunctions.IfThen(displaySolde, DMIFunctions.newLine()
					+ "Solde : " + DMIConvert.currencyToString(soldeService) + " €", "");
        }

		public void Deserialize(System.IO.Stream stream)
		{
			try //attention à ne pas mettre du code en trop
			{
				// Limits each read to 2000 ms when the stream supports timeouts.
				if (stream.CanTimeout) stream.ReadTimeout = 2000;
				System.IO.BinaryReader br = new System.IO.BinaryReader(stream);
				Complement c = new Complement(br.ReadString());
				if (c.keyExists("result")) result = (ResaDeletedInfos.Result)int.Parse(c.getValue("result"));
				if (c.keyExists("codeRetour")) codeRetour = (codeAcces)int.Parse(c.getValue("codeRetour"));
				// The date travels as its Ticks count, which Serialize writes below.
				if (c.keyExists("date_repas_resa")) date_repas_resa = new DateTime(long.Parse(c.getValue("date_repas_resa")));
				if (c.keyExists("soldeService")) soldeService = DMIConvert.stringToDecimal(c.getValue("soldeService"));
				// Only the text "1" reads as true, so Complement.setValue must write true as "1"
				// for displaySolde to round-trip.
				if (c.keyExists("displaySolde")) displaySolde = (c.getValue("displaySolde") == "1");
			}
			catch (Exception)
			{
				// Every failure, including a bad number or truncated data, surfaces as this one
				// timeout message, and the original exception is dropped.
				throw new Exception("TimeOut ResaDeletedInfos.Deserialize");
			}
		}

        public void Serialize(System.IO.Stream stream)
        {
			System.IO.BinaryWriter bw = new System.IO.BinaryWriter(stream);
			Complement c = new Complement();
			c.setValue("result", ((int)result).ToString());
			c.setValue("codeRetour", ((int)codeRetour).ToString());
			c.setValue("date_repas_resa", date_repas_resa.Ticks.ToString());
			// Written with currencyToString and read back with stringToDecimal, so the two formats
			// must match.
			c.setValue("soldeService", DMIConvert.currencyToString(soldeService));
			c.setValue("displaySolde", displaySolde);
			bw.Write(c.ToString());
			bw.Flush();
		}
    }
}
