using System;
using System.Data;
using DMI;
using FirebirdSql.Data.FirebirdClient;

namespace MIVENIX
{
    /// <summary>
    /// The tariff of a regime for a prestation this year (table TARIF). A tariff holds for the
    /// whole year: the term the loaders receive does not select it.
    /// </summary>
    public class Tarif
    {
        /// <summary>TARIF.PREPAIEMENT: 1 prepaid, 0 postpaid, null as the wallet's automatic debit decides.</summary>
        public enum PaiementType { prepaiement, postpaiement, selonPrelevement }

        public int Prestation;
        public bool Forfait;
        public decimal Montant;
        public PaiementType paiementType = PaiementType.selonPrelevement;
        /// <summary>Days a week the person may come; 0 or 7: no limit.</summary>
        public int NJoursSemaine;
        /// <summary>Reservations of this tariff are debited like a passage.</summary>
        public bool debitResa;
        public bool useQuotientfamilial;
        private bool _resaBloquant;

        const string sqlTarifAnnee = "select t.* from TARIF t where t.ANNEE = (select ANNEECOURANTE from PARAMETRES_GENERAUX) ";

        /// <summary>Whether a reservation is compulsory to pass on that day.</summary>
        public bool resaBloquant(DateTime jour)
        {
            return _resaBloquant;
        }

        /// <summary>The tariff of the regime for the prestation; Tarif_Indisponible when there is none.</summary>
        public void LoadFromBase(DataConnectionOCS dataConnection, int trimestre, int regime, int prestation)
        {
            FbCommand cmd = new FbCommand(sqlTarifAnnee + " and t.REGIME = @regime and t.PRESTATION = @prestation");
            cmd.Parameters.AddWithValue("@regime", regime);
            cmd.Parameters.AddWithValue("@prestation", prestation);
            load(dataConnection, cmd);
        }

        /// <summary>The tariff of that id.</summary>
        public void loadFromBase(DataConnectionOCS dataConnection, int tarifId, int trimestre)
        {
            FbCommand cmd = new FbCommand("select t.* from TARIF t where t.ID = @id");
            cmd.Parameters.AddWithValue("@id", tarifId);
            load(dataConnection, cmd);
        }

        /// <summary>The tariff of the person's regime for the prestation; Tarif_Indisponible when there is none.</summary>
        public void LoadFromBase_individu(DataConnectionOCS dataConnection, int trimestre, int individu, int prestation)
        {
            FbCommand cmd = new FbCommand(sqlTarifAnnee + " and t.PRESTATION = @prestation and t.REGIME = (select REGIME from INDIVIDU where ID = @individu)");
            cmd.Parameters.AddWithValue("@prestation", prestation);
            cmd.Parameters.AddWithValue("@individu", individu);
            load(dataConnection, cmd);
        }

        private void load(DataConnectionOCS dataConnection, FbCommand cmd)
        {
            DataTable dt = dataConnection.Select(cmd);
            if (dt.Rows.Count == 0)
                throw new AccesException(codeAcces.Tarif_Indisponible);
            DataRow row = dt.Rows[0];
            Prestation = DMIDataRow.getInt(row, "PRESTATION");
            Forfait = DMIDataRow.getInt(row, "FORFAIT_TICKET") == (int)FORFAIT_OR_TICKET.forfait;
            Montant = row["MONTANT"] == DBNull.Value ? 0 : Convert.ToDecimal(row["MONTANT"]);
            if (row["PREPAIEMENT"] != DBNull.Value)
                paiementType = Convert.ToInt32(row["PREPAIEMENT"]) == 1 ? PaiementType.prepaiement : PaiementType.postpaiement;
            NJoursSemaine = DMIDataRow.getInt(row, "NJOURS_SEMAINE");
            debitResa = DMIDataRow.getInt(row, "DEBIT_RESA") == 1;
            useQuotientfamilial = DMIDataRow.getInt(row, "USE_QUOTIENT_FAMILIAL") == 1;
            _resaBloquant = DMIDataRow.getInt(row, "RESA_BLOQUANT") == 1;
        }
    }
}
