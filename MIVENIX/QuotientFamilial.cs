namespace MIVENIX
{
	using System;
	using System.Data;
	using System.Windows.Forms;
	using DMI;
	using static OCSCommon;
	
	// Classe permettant de calculer les montant du quotient familial et les aides associées en fonction des conditions en vigeur pour l'année concernée.
	public class QuotientFamilial : DataConnectedOCS
	{
		/// <summary>
		/// A value of -1 means the parameters are not loaded yet. After loading it holds 0 or 1,
		/// which is what useQuotientFamilialDefined tests.
		/// </summary>
		private static int _useQuotientFamilial = - 1;
		public static bool useQuotientFamilialAide;
		public static bool useQuotientFamilialAideOGIL;
		public static bool useQuotientFamilialAideOGILCollege;
		public static bool useQuotientFamilialDateValidation;
		public static int defautQuotientID_J = 10;
		public static int defautQuotientID_J_College = 110;
		public static decimal tarifBaseTicket = 0;
		public static decimal tarifBaseForfait = 0;
		public static bool interneLimiterATarifBase;
		public static int minQFIDTarifBaseTicket;
		public static int minQFIDTarifBaseForfait;
		public decimal montantRepasForfait = 0;                       // montant du forfait pour un repas
		public decimal montantRepasTicket = 0;                        // montant du ticket repas
		public decimal montantBaseForfait = 0;                        // montant du forfait TARIF_BASE
		public decimal montantBaseTicket = 0;                         // montant du ticket repas TARIF_BASE
		public int QFIndiv = - 1;
		public string regimeOGIL = "";
		public bool _isCollege;
		public decimal aideTicketTCourant;                   // aide pour les tickets à la date courante
		public decimal consommeTicketTCourant;               // consommation tickets à la date courante
		public decimal aideForfaitTCourant;                  // aide pour les forfaits à la date courante
		public decimal montantForfaitTCourant;               // consommation forfait à la date courante
		private int _individu;              // individu concerné
		
		// Constructeur
		public QuotientFamilial(DataConnectionOCS v_dataConnection) :  base(v_dataConnection)
		{
			// Every instance calls the loader, but the parameters are read only on the first call.
			// They stay static and shared afterwards.
			loadQuotientFamilialParams(v_dataConnection);
		} //QuotientFamilial
		
		/// <summary>
		/// Runs its queries only while _useQuotientFamilial is still -1. Each parameter is read in
		/// its own try block, so a missing column or failed read leaves that flag at false and the
		/// remaining reads still run.
		/// </summary>
		public static void  loadQuotientFamilialParams(DataConnectionOCS v_dataConnection)
		{
			if ((!QuotientFamilial.useQuotientFamilialDefined))
			{
				// Chargement des informations
				try
				{
					QuotientFamilial.useQuotientFamilial = v_dataConnection.SelectInt("select USE_QUOTIENT_FAMILIAL from PARAMETRES_GENERAUX") == 1;
				}
				catch 
				{}
				try
				{
					// Aid counts as enabled only when no PARAM_APPLI row has a null or empty
					// designation. Enabling aid also forces the module on.
					QuotientFamilial.useQuotientFamilialAide = v_dataConnection.SelectInt("select count(*) as N from PARAM_APPLI where QF_AIDE_DESIGNATION is null or  QF_AIDE_DESIGNATION = '' ") == 0;
					if (QuotientFamilial.useQuotientFamilialAide)
						QuotientFamilial.useQuotientFamilial = true;
				}
				catch 
				{}
				try
				{
					// OGIL mode forces both the module and aid on. The college flag is read only
					// in this mode.
					QuotientFamilial.useQuotientFamilialAideOGIL = v_dataConnection.SelectInt("select USE_QUOTIENT_FAMILIAL_OGIL from PARAMETRES_GENERAUX") == 1;
					if (QuotientFamilial.useQuotientFamilialAideOGIL)
					{
						QuotientFamilial.useQuotientFamilial = true;
						QuotientFamilial.useQuotientFamilialAide = true;
						try
						{
							QuotientFamilial.useQuotientFamilialAideOGILCollege = v_dataConnection.SelectInt("select OGIL_USE_COLLEGE from PARAMETRES_GENERAUX") == 1;
						}
						catch 
						{}
					}
				}
				catch 
				{}
				try
				{
					QuotientFamilial.useQuotientFamilialDateValidation = v_dataConnection.SelectInt("select QUOTIENT_FAMILIAL_DATE from PARAMETRES_GENERAUX") == 1;
				}
				catch 
				{}
				try
				{
					interneLimiterATarifBase = v_dataConnection.SelectInt("select OGIL_InterneLimited from PARAMETRES_GENERAUX") == 1;
				}
				catch
				{}
				if (QuotientFamilial.useQuotientFamilial)
				{
					// The band with id 0 for the current year holds the base tariff for tickets
					// and flat rates.
					tarifBaseTicket = v_dataConnection.SelectDecimal("select MONTANT_TICKET from QUOTIENT_FAMILIAL where id=0 and ANNEE = (select anneecourante from parametres_generaux)");
					tarifBaseForfait = v_dataConnection.SelectDecimal("select MONTANT from QUOTIENT_FAMILIAL where id=0 and ANNEE = (select anneecourante from parametres_generaux)");
					// Finds the lowest band id priced above the base tariff. Bands from that id up
					// keep their own price as base price, and lower bands get the base tariff.
					// Example: with a base of 3.00 and band 3 the first priced above it, the
					// minimum is 3.
					minQFIDTarifBaseTicket = v_dataConnection.SelectInt("select min(id) as minid from quotient_familial where annee = (select anneecourante from parametres_generaux)  and id <> 0 and montant_ticket > " + DMIFirebird.ToSqlFloat((double) tarifBaseTicket));
					minQFIDTarifBaseForfait = v_dataConnection.SelectInt("select min(id) as minid from quotient_familial where annee = (select anneecourante from parametres_generaux) and id <> 0  and montant > " + DMIFirebird.ToSqlFloat((double) tarifBaseForfait));
				}
			}
		}

		/// <summary>Reads the parameters again, whatever was loaded before.</summary>
		public static void forceloadQuotientFamilialParams(DataConnectionOCS v_dataConnection)
		{
			_useQuotientFamilial = - 1;
			loadQuotientFamilialParams(v_dataConnection);
		}

		public static bool useQuotientFamilialDefined
		{
			get
			{
				return QuotientFamilial._useQuotientFamilial != (- 1);
			}
		}

		public static bool useQuotientFamilial
		{
			// True si une le module gestion du quotient familial est present
			get
			{
				return QuotientFamilial._useQuotientFamilial == 1;
			}
			set
			{
				QuotientFamilial._useQuotientFamilial = DMIConvert.boolToInt(value);
			}
		}
		
		/// <summary>
		/// Unlike isInterneLimited, this ignores interneLimiterATarifBase.
		/// </summary>
		public static bool isInterne(string regime_OGIL)
		{
			return (regime_OGIL == "INTERNE" || regime_OGIL == "INT-EXTERN");
		}
		
		/// <summary>
		/// True only when the limit parameter is on and the OGIL regime is INTERNE or INT-EXTERN.
		/// </summary>
		public static bool isInterneLimited(string regime_OGIL)
		{
			if (interneLimiterATarifBase && (regime_OGIL == "INTERNE" || regime_OGIL == "INT-EXTERN"))
				return true;
			else return false;
		}
		
		public bool isCollege
		{
			get
			{
				return _isCollege;
			}
		}

		public bool individuHasQuotient
		{
			get
			{
				return QFIndiv > 0;
			}
		}

		// Chargement des données correspondant à un individu
		public void  loadIndividu(int v_individu)
		{
			// With the module off, every amount keeps its previous value. Otherwise the band and
			// amounts start from their defaults, as on a new instance, whatever was loaded before.
			if (!QuotientFamilial.useQuotientFamilial)
				return ;
			_individu = v_individu;
			QFIndiv = - 1;
			regimeOGIL = "";
			montantRepasTicket = montantRepasForfait = montantBaseTicket = montantBaseForfait = 0;
			
			string sql = "";
			// In date-validation mode the band comes from QUOTIENT_FAMILIAL_INDIVIDU, priced by the
			// current year's band row. This query has no regime or college columns, so those stay at
			// their defaults.
			if (useQuotientFamilialDateValidation)
				sql = "select qfi.quotient as QUOTIENT_FAMILIAL, qf.montant_ticket, qf.montant  from QUOTIENT_FAMILIAL_INDIVIDU qfi  join individu i on i.id = qfi.individu  join QUOTIENT_FAMILIAL qf on qf.id = qfi.QUOTIENT and qf.annee = (select anneecourante from parametres_generaux) " + " where i.id = " + _individu;
			else
			{
				// This runs before the select so that the query reads the band after any
				// correction has been written back.
				if (useQuotientFamilialAideOGIL)
					checkQFIndividu();
				// Columns 0 to 2 are read by position. Column 3 exists only in OGIL mode, and the
				// college column is read by name.
				sql = "select distinct i.QUOTIENT_FAMILIAL, qf.montant_ticket, qf.montant " + DMIFunctions.IfThen(useQuotientFamilialAideOGIL, " , R.REGIME_OGIL ", "") + DMIFunctions.IfThen(useQuotientFamilialAideOGILCollege, " , e.OGIL_LYCEE0_COLLEGE1 ", "") + " from INDIVIDU i  join TARIF t on t.REGIME = i.REGIME and t.ANNEE =  (select anneecourante from parametres_generaux)  and t.USE_QUOTIENT_FAMILIAL = 1   left join QUOTIENT_FAMILIAL qf on qf.id = i.QUOTIENT_FAMILIAL and qf.annee = (select anneecourante from parametres_generaux) " + DMIFunctions.IfThen(useQuotientFamilialAideOGIL, " left join REGIME r on r.ID = i.REGIME ", "") + DMIFunctions.IfThen(useQuotientFamilialAideOGILCollege, " left join etablissement e on e.id = i.etablissement ", "") + " where i.id = " + _individu;
				
			}
			DataTable dt = getDataConnection().Select(sql);
			if (dt.Rows.Count > 0)
			{
				// A NULL band leaves QFIndiv at -1, which triggers the default band below.
				if (!(dt.Rows[0][0] is System.DBNull))
					QFIndiv = (int) dt.Rows[0][0];
				if (!(dt.Rows[0][1] is System.DBNull))
					montantRepasTicket = OCS_Common.RoundCurrency((decimal)dt.Rows[0][1]);
				if (!(dt.Rows[0][2] is System.DBNull))
					montantRepasForfait = OCS_Common.RoundCurrency((decimal)dt.Rows[0][2]);

				// verifie si l'individu a un regime OGIL
				if (useQuotientFamilialAideOGIL && !useQuotientFamilialDateValidation)
					if (dt.Rows[0][3] != System.DBNull.Value)
						regimeOGIL = dt.Rows[0][3].ToString();

				if (useQuotientFamilialAideOGILCollege)
					_isCollege = DMIDataRow.getInt_CheckExists(dt.Rows[0], "OGIL_LYCEE0_COLLEGE1") == 1;

				// si QF non renseigné, alors utilisation du QF de défaut
				if (QFIndiv == - 1)
				{
					if (isCollege)
						QFIndiv = defautQuotientID_J_College;
					else
						QFIndiv = defautQuotientID_J;

					dt = getDataConnection().Select("select qf.montant_ticket, qf.montant from QUOTIENT_FAMILIAL qf  where qf.annee = (select anneecourante from parametres_generaux) and id = " + QFIndiv);
					
					if (dt.Rows.Count > 0)
					{
						if (!(dt.Rows[0][0] is System.DBNull))
							montantRepasTicket = OCS_Common.RoundCurrency((decimal)dt.Rows[0][0]);
						if (!(dt.Rows[0][1] is System.DBNull))
							montantRepasForfait = OCS_Common.RoundCurrency((decimal)dt.Rows[0][1]);
					}
				}
				// Limited boarders pay the base tariff whatever their band, and both the meal
				// price and the base price are overwritten.
				if (isInterneLimited(regimeOGIL))
				{
					montantBaseTicket = tarifBaseTicket;
					montantRepasTicket = tarifBaseTicket;
				}
				else if (QFIndiv >= minQFIDTarifBaseTicket)
					montantBaseTicket = montantRepasTicket;
				else
					montantBaseTicket = tarifBaseTicket;
				if (isInterneLimited(regimeOGIL))
				{
					montantBaseForfait = tarifBaseForfait;
					montantRepasForfait = tarifBaseForfait;
				}
				else if (QFIndiv >= minQFIDTarifBaseForfait)
					montantBaseForfait = montantRepasForfait;
				else
					montantBaseForfait = tarifBaseForfait;
			}
		} //LoadIndividu
		
		// Vérifie le quotient familial de l'individu courant.
		private void checkQFIndividu()
		{
			// Stores the band computed by GET_TRANCHE_OGILINDIVIDU when it differs from the stored
			// one. Errors are only written to the console and never thrown.
			try
			{
				// récupère ce qui devrait être le QF
				int qfbon = 0;
				
				// If the procedure returns no row, the computed band is 0.
				DataTable dt = getDataConnection().Select("select qfid_Forfait as qfid from GET_TRANCHE_OGILINDIVIDU(" + _individu + ") ");
				if (dt.Rows.Count > 0)
					qfbon = DMIDataRow.getInt(dt.Rows[0], "qfid");
				
				QFIndiv = getDataConnection().SelectInt("select i.QUOTIENT_FAMILIAL from INDIVIDU i where i.id = " + _individu);
				if (QFIndiv != qfbon)
				{
					try
					{
						getDataConnection().Exec("update INDIVIDU set QUOTIENT_FAMILIAL = " + qfbon + " where id = " + _individu);
						// The correction is logged in OGIL_ERREUR_QF only when the existence check
						// returns a positive count.
						if (getDataConnection().SelectInt(DMIFirebird.fieldExistsInTable_sql("OGIL_ERREUR_QF", "individu"))>0)
							getDataConnection().Exec("insert into OGIL_ERREUR_QF (individu,jourheure,QFPasBon,qfbon,program,msg)  values (" +
							                         _individu + ",CURRENT_TIMESTAMP," + QFIndiv + "," + qfbon + "," + DMISQLFormat.toSQL(DMIFileNameFunctions.GetApplicationName())+",null)" );
					}
					catch (Exception e)
					{
						DMIConsole.WriteLine("Erreur checkQFIndividu : " + e.Message);
					}
					// QFIndiv takes the computed band even if the update failed.
					QFIndiv = qfbon;
				}
			}
			catch (Exception e)
			{
				DMIConsole.WriteLine("Erreur checkQFIndividu : " + e.Message);
			}
		}

		// Calcul de la présence d'un montant lié le l'aide pour les tickets
		public decimal CalculAidesTicket()
		{
			string sql;
			
			// With the module off, the method returns 0 and leaves aideTicketTCourant unchanged.
			if (!QuotientFamilial.useQuotientFamilial)
				return 0;
			// s'il n'y a pas de tranche de QF
			if (QFIndiv <= 0)
			{
				aideTicketTCourant = 0;
				return 0;
			}
			
			// The aid is the sum of the aides column over the rows of OGIL_CONSOMME_INDIVIDU for
			// this individual.
			sql = " select sum(aides) as aides from OGIL_CONSOMME_INDIVIDU(" + _individu + ")";
			
			aideTicketTCourant = getDataConnection().SelectDecimal(sql);
			return aideTicketTCourant;
		} // CalculAide
	} //QuotientFamilial
}
