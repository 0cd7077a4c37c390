using System;

namespace MIVENIX
{
    /// <summary>
    /// Site settings of the access checks, loaded by GeneralParams. A setting whose column or
    /// table is missing in the database stays off.
    /// </summary>
    public class CheckAccesGeneralParams
    {
        public static CheckAccesGeneralParams generalParams;

        /// <summary>PRESTATION.NO_CONTROL exists: prestations so marked are left out of the checks.</summary>
        public bool usePrestationNoControl;
        /// <summary>PARAMETRES_GENERAUX.RESTO_USE_MAX_PASS: the daily capacity NB_PLACE of a prestation is checked.</summary>
        public bool restoUseMaxPass;
        /// <summary>PARAMETRES_GENERAUX.RESA_CHECK_FINANCE: reservations are checked against the balance.</summary>
        public bool resaCheckFinance;
        /// <summary>REGIME.N_PASSAGES_SEMAINE_MIDI_SOIR exists: the weekly quota may count lunches and dinners.</summary>
        public bool compteurForMidiSoir;
        /// <summary>PARAM_APPLI.BADGE_TEMPO_ACTIF: temporary badges are in use.</summary>
        public bool badgeTempoActif;
        /// <summary>PARAMETRES_GENERAUX.BLOQUER_DEBITEUR_FORFAIT: a prepaid forfait in debt is refused.</summary>
        public bool bloquer_debiteur_forfait;
        /// <summary>REGIME.ALARM_CREDITREPAS exists.</summary>
        public bool alarmCreditRepasExists;
        private bool _calendrierIsActif;

        /// <summary>Whether the access calendar (table CALENDRIER_ACCES) is in use.</summary>
        public bool calendrierIsActif()
        {
            return _calendrierIsActif;
        }

        public void loadFrombase(DataConnectionOCS dataConnection)
        {
            usePrestationNoControl = DataOCSLoader.fieldExistsInTable(dataConnection, "PRESTATION", "NO_CONTROL");
            compteurForMidiSoir = DataOCSLoader.fieldExistsInTable(dataConnection, "REGIME", "N_PASSAGES_SEMAINE_MIDI_SOIR");
            alarmCreditRepasExists = DataOCSLoader.fieldExistsInTable(dataConnection, "REGIME", "ALARM_CREDITREPAS");
            _calendrierIsActif = DataOCSLoader.tableExists(dataConnection, "CALENDRIER_ACCES");
            restoUseMaxPass = setting(dataConnection, "select RESTO_USE_MAX_PASS from PARAMETRES_GENERAUX");
            resaCheckFinance = setting(dataConnection, "select RESA_CHECK_FINANCE from PARAMETRES_GENERAUX");
            bloquer_debiteur_forfait = setting(dataConnection, "select BLOQUER_DEBITEUR_FORFAIT from PARAMETRES_GENERAUX");
            badgeTempoActif = setting(dataConnection, "select BADGE_TEMPO_ACTIF from PARAM_APPLI");
        }

        private static bool setting(DataConnectionOCS dataConnection, string sql)
        {
            try
            {
                return dataConnection.SelectInt(sql) == 1;
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
