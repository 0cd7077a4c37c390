using System;
using System.Data;
using DMI;

namespace MIVENIX
{
	/// <summary>
	/// A single shared instance. singleton stays null until createBadgeOubliControl is called, and
	/// each later call renews it, so that settings and tickets added since are seen.
	/// </summary>
	public class BadgeOubliControl : DataConnectedOCS
	{
		private static BadgeOubliControl _singleton = null;
		private bool _active;
		private bool _useBadgeOubliTicket;
		private bool _noLimitTicket;
		private bool _limitOnMois;

		/// <summary>
		/// Each setting is read in its own try block, and a failed read leaves it false. The ticket
		/// table is counted only when the BADGE_OUBLI_PASSAGE column exists.
		/// </summary>
		protected BadgeOubliControl(DataConnectionOCS v_dataConnection) : base(v_dataConnection)
		{
			try
			{
				_active = (_dataConnection.SelectInt(DMIFirebird.fieldExistsInTable_sql("BADGE_OUBLI_PASSAGE", "INDIVIDU")) > 0);
			}
			catch { }
			if (_active)
			{
				try
				{
					_useBadgeOubliTicket = (_dataConnection.SelectInt("select count(*) as N from BADGE_OUBLI_PASSAGE") > 0);
				}
				catch { }
			}
						try
			{
				_limitOnMois =(_dataConnection.SelectInt("select BADGE_OUBLI_MOIS from PARAMETRES_GENERAUX") == 1);
			}
			catch { }
			try
			{
				_noLimitTicket = (_dataConnection.SelectInt("select BADGE_OUBLI_NOLIMIT_TICKET from PARAMETRES_GENERAUX") == 1);
			}
			catch { }
		}

		public static BadgeOubliControl singleton
		{
			get { return _singleton; }
		}

		public static void createBadgeOubliControl(DataConnectionOCS v_dataConnection)
		{
			_singleton = new BadgeOubliControl(v_dataConnection);
		}

		public bool active 
		{
			get { return _active;}
		}

		public bool useBadgeOubliTicket
		{
			get { return _useBadgeOubliTicket;}
		}

		public bool noLimitTicket
		{
			get { return _noLimitTicket; }
		}

		public bool limitOnMois
		{
			get { return _limitOnMois; }
		}

		/// <summary>
		/// Returns the individual for a forgotten-badge code, or 0 when the code is unknown or any
		/// other error occurs. A code that already has a passage time raises Badge_Usage, which
		/// is rethrown so the general catch does not turn it into 0.
		/// </summary>
		public int BadgeOubli_getIndividu(DataConnectionOCS dataconnection,string v_badgeLu)
		{
			try
			{
				int ind = 0;
				DataTable dt = dataconnection.Select("select b.num, i.badge, b.individu, b.JOURHEURE_PASSAGE  from BADGE_OUBLI_PASSAGE B join INDIVIDU i on i.id = b.individu where b.badge = " + DMIFirebird.quotedStr(v_badgeLu));
				if ((dt != null) && (dt.Rows.Count > 0))
				{
					DataRow currow = dt.Rows[0];
					ind = (int)currow["individu"];
					if (currow["JOURHEURE_PASSAGE"] != System.DBNull.Value)
						throw new AccesException(codeAcces.Badge_Usage);
				}
				return ind;
			}
			catch (AccesException)
			{
				throw;
			}
			catch (Exception)
			{
				return 0;
			}
		}
		
		/// <summary>
		/// Stamps the code as used. Errors are only logged, so a failed stamp leaves the code
		/// unmarked.
		/// </summary>
		public void BadgeOubli_SetPassage(DataConnectionOCS dataconnection,string v_badgeLu)
		{
			try
			{
				dataconnection.Exec("update BADGE_OUBLI_PASSAGE set JOURHEURE_PASSAGE = CURRENT_TIMESTAMP where badge =" + DMIFirebird.quotedStr(v_badgeLu)); 
			}
			catch (Exception e)
			{
				DMIConsole.WriteLine("Erreur MAJ BADGE_OUBLI_PASSAGE " + e.Message);
			}
		}
		
		/// <summary>
		/// Only strings that Badge.isbadgeOubli accepts are looked up, and all others give 0.
		/// </summary>
		public int BadgeOubli_getIndividu(string badgeLu)
		{
			string badgeDecrypt;
			int num, badgeIndividu;
			if (Badge.isbadgeOubli(badgeLu,out badgeDecrypt,out num,out badgeIndividu))
			{
				return BadgeOubli_getIndividu(this.getDataConnection(), badgeLu);
			}
			else return 0;
		}
		
		/// <summary>
		/// Builds the key of the usage counter. When limiting by month, the TRIMESTRE column holds
		/// the month number from the local clock (1 to 12). Otherwise it holds the current term.
		/// </summary>
		private string badgeOubli_SQLWhere(int individuID)
		{
			string strMonth = "";
			if (_limitOnMois)
				strMonth = System.DateTime.Now.Month.ToString();
			else
				strMonth = "(select TRIMESTRECOURANT from PARAMETRES_GENERAUX)";
			
			return "where INDIVIDU=" + individuID + " and TRIMESTRE =  " + strMonth + " and ANNEE = (select ANNEECOURANTE from PARAMETRES_GENERAUX)";
		}
		
		/// <summary>
		/// Throws AccesException on every refusal and returns normally when the passage is allowed.
		/// A non-zero userID takes priority over the badge.
		/// </summary>
		public void checkBadgeOubli(string badge, string pass , int userID)
		{
			// check automatique, vérifie le nombre d'utilisation du badge oublié.
			
			int individuID=0;
			
			// récupère l'id du consommateur
			if (userID != 0) individuID =userID;
			else if (badge != null && badge != string.Empty) individuID=_dataConnection.SelectInt("select ID from individu where badge="+DMIFirebird.quotedStr(badge));

			if (individuID == 0) throw new AccesException(codeAcces.Badge_Inconnu);
			// vérif pass

			object result = _dataConnection.SelectValue("select BADGE_OUBLI_PASS from individu where id="+individuID);
			// A NULL stored pass always refuses. The comparison is exact and case-sensitive.
			if (result == null || result.ToString() != pass) throw new AccesException(codeAcces.PasseNonValide,"");
			
			// recup de la limitation
			int limit =0;
			// The left join gives a row for a person without a regime too. The individual's limit
			// overrides the regime's, and a limit that is NULL on both or 0 refuses.
			DataTable dt = _dataConnection.Select(
				"select i.BADGE_OUBLI_N_MAX as max_Individu, r.BADGE_OUBLI_N_MAX as max_regime from INDIVIDU i left join REGIME r on i.REGIME=r.ID where i.id="+individuID);
			
			if (!(dt.Rows[0][0] is System.DBNull)) limit =(int)dt.Rows[0][0];
			else if(!(dt.Rows[0][1] is System.DBNull)) limit=(int)dt.Rows[0][1];
			
			if (limit == 0)	throw new AccesException(codeAcces.NBadgeOubli);
		
			int nbPassage=_dataConnection.SelectInt("select NPASSAGE from BADGE_OUBLI_INDIVIDU " + badgeOubli_SQLWhere(individuID));
							
			// With a limit of 2, the third passage in the period is refused because the count is
			// already 2.
			if (nbPassage >= limit)	throw new AccesException(codeAcces.NBadgeOubli);
			
		}
		
		/// <summary>
		/// Does nothing for individu 0. The positional insert must follow the table column order:
		/// individual, period, year, count (starting at 1).
		/// </summary>
		public void insertNewPassageBadgeOubli(int individu , long IdPassage)
		{
			if (individu == 0) return;
			
			string sql ="";
			string strMonth = "";
			if (_limitOnMois) strMonth = System.DateTime.Now.Month.ToString();
			else strMonth = "(select TRIMESTRECOURANT from PARAMETRES_GENERAUX)";
			
			if (base.getDataConnection().SelectInt("select count(*) from BADGE_OUBLI_INDIVIDU " + badgeOubli_SQLWhere(individu)) == 0)
				sql = "insert into BADGE_OUBLI_INDIVIDU values (" + individu + "," + strMonth + ",(select ANNEECOURANTE from PARAMETRES_GENERAUX),1)";
			else
				sql = "update BADGE_OUBLI_INDIVIDU set NPASSAGE = NPASSAGE+1 " + badgeOubli_SQLWhere(individu);
			
			base.getDataConnection().Exec(sql);
			
			try
			{
				// Marking the passage is best effort, and a failure is ignored.
				base.getDataConnection().Exec("update PASSAGE set BADGE_OUBLI=1, MESSAGES = 'Badge oublié' where id=" + IdPassage);
			}
			catch {}
		}
				
	}
}
