/*
 * Tells whether an individual's regime has a current-year tariff flagged for quotient familial, by
 * counting matching rows.
 */
namespace MIVENIX
{
	using DMI;
	using static OCSCommon;
	
	public class QuotientFamilialFunctions
	{
		public static bool individusHasTarifQuotient(int individu,DataConnectionOCS v_dataConnection)
		{
			return v_dataConnection.SelectInt("select count(*) from individu i join TARIF t on t.regime = i.REGIME and t.ANNEE = (select ANNEECOURANTE from PARAMETRES_GENERAUX) where t.USE_QUOTIENT_FAMILIAL = 1 and i.id = " + individu.ToString())>0;
		}
	}
}
