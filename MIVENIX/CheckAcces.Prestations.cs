using System;
using System.Data;
using DMI;
using FirebirdSql.Data.FirebirdClient;

namespace MIVENIX
{
    public partial class CheckAcces
    {
        /// <summary>
        /// Fills prestations with the prestations of the service open at _jourHeure: an access row
        /// of the prestation (regroupement 1) for that weekday and hours, on this reader or on
        /// every reader when the prestation names none. An empty list is left to the callers.
        /// </summary>
        private void GetPrestations()
        {
            prestations.Clear();
            string jour = DMIDateTime.DayOfWeekToFrenchString(_jourHeure);
            DataTable dt = getDataConnection().Select(GetPrestations_sql(true));
            foreach (DataRow row in dt.Rows)
            {
                if (DMIDataRow.getInt(row, jour) != 1)
                    continue;
                int lecteur = DMIDataRow.getInt(row, "LECTEUR");
                if (lecteur != 0 && lecteurID != 0 && lecteur != lecteurID)
                    continue;
                if (prestations.Exists(p => p.id == DMIDataRow.getInt(row, "ID")))
                    continue;
                Prestation prest = new Prestation();
                prest.loadFromRow(row, "PRESTATIONDES");
                prest.service = _service;
                prestations.Add(prest);
            }
        }

        /// <summary>The prestation of a badge that is not a person's: the first one open on the reader, or none.</summary>
        private void GetPrestation()
        {
            GetPrestations();
            prestation = prestations.Count > 0 ? prestations[0] : null;
        }

        /// <summary>
        /// The meal price of the ticket wallet for getSoldesIndividu, which loads no tariff: the
        /// price of the person's restaurant ticket tariffs this year. Several prices give no single
        /// meal credit (TarifMultiple).
        /// </summary>
        private void setMontantTicket(int individuID)
        {
            FbCommand cmd = new FbCommand("select distinct t.MONTANT from TARIF t join INDIVIDU i on i.REGIME = t.REGIME" +
                " join PRESTATION p on p.ID = t.PRESTATION where i.ID = @individu and p.SERVICE = @service" +
                " and t.FORFAIT_TICKET = @ticket and t.ANNEE = (select ANNEECOURANTE from PARAMETRES_GENERAUX)");
            cmd.Parameters.AddWithValue("@individu", individuID);
            cmd.Parameters.AddWithValue("@service", (int)Service.C_Restauration);
            cmd.Parameters.AddWithValue("@ticket", (int)FORFAIT_OR_TICKET.ticket);
            DataTable dt = getDataConnection().Select(cmd);
            PM.PMTicket.TarifMultiple = dt.Rows.Count > 1;
            if (dt.Rows.Count == 1 && dt.Rows[0][0] != DBNull.Value)
                PM.PMTicket.montantUnitaire = Convert.ToDecimal(dt.Rows[0][0]);
        }
    }
}
