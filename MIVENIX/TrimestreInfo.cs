/*
 * Holds the current year and period with its start and end dates. The static trimestreInfo
 * instance is the one that purse code reads.
 */
using System;

namespace MIVENIX
{
	public class TrimestreInfo
	{
		public static TrimestreInfo trimestreInfo = null;
		
		public int annee;
		public int trimestre;
		public int NJours;
		public DateTime Debut;
		public DateTime Fin;

		public void LoadFromBase(DataConnectionOCS dataConnection)
		{
			annee = (int)dataConnection.SelectValue("select ANNEECOURANTE from PARAMETRES_GENERAUX");
			trimestre = (int) dataConnection.SelectValue("select TRIMESTRECOURANT from PARAMETRES_GENERAUX");
			// The period number picks the column, so period 2 reads DEBUTT2 and FINT2. trimestre
			// must therefore load before the dates.
			Debut = (DateTime) dataConnection.SelectValue("select DEBUTT"+trimestre+" from PARAMETRES_GENERAUX");
			Fin = (DateTime) dataConnection.SelectValue("select FINT"+trimestre+" from PARAMETRES_GENERAUX");
		}
		
		public TrimestreInfo(DataConnectionOCS dataConnection,bool DoLoadfrombase)
		{
			if (DoLoadfrombase) LoadFromBase(dataConnection);
		}
		
	}
}
