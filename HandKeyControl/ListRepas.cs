/*
 * Finds which meal period from the REPAS table contains the current time of day. LoadFromBase must
 * run before either lookup, since both read TableRepas.
 */
using System;
using System.Data;


namespace HandKeyControl
{
	public class ListRepas
	{
		DataTable TableRepas;

		public void LoadFromBase()
		{
			TableRepas = DataHK.Data.SQLgetData("select * from REPAS where HEURE_DEBUT is not null and HEURE_FIN is not null");
		}

		public int GetCurrent()
		{
			for (int i = 0; i < TableRepas.Rows.Count; i++)
			{
				// Both bounds are strict, so an exact start or end time doesn't match, and the
				// first matching row wins.
				if (DateTime.Now.TimeOfDay.CompareTo(((DateTime)TableRepas.Rows[i]["HEURE_DEBUT"]).TimeOfDay) > 0 && DateTime.Now.TimeOfDay.CompareTo(((DateTime)TableRepas.Rows[i]["HEURE_FIN"]).TimeOfDay) < 0)
					return (int)TableRepas.Rows[i]["ID"];
			}		
			// Zero means no window contains the current time.
			return 0;
		}

		public string GetCurrentRepasDebFinSQL(string fieldname)
		{
			for (int i = 0; i < TableRepas.Rows.Count; i++)
			{
				// The matching row's times are formatted with the "HH.mm" pattern on the date
				// 30.12.1899, so 11:30 becomes '30.12.1899 11.30'.
				if (DateTime.Now.TimeOfDay.CompareTo(((DateTime)TableRepas.Rows[i]["HEURE_DEBUT"]).TimeOfDay) > 0 && DateTime.Now.TimeOfDay.CompareTo(((DateTime)TableRepas.Rows[i]["HEURE_FIN"]).TimeOfDay) < 0)
					return fieldname + " between '30.12.1899 " + ((DateTime)TableRepas.Rows[i]["HEURE_DEBUT"]).ToString("HH.mm") + "' and '30.12.1899 " + ((DateTime)TableRepas.Rows[i]["HEURE_FIN"]).ToString("HH.mm") + "'";
			}
			return "";
		}
	}
}
