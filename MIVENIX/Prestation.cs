using System;
using System.Collections.Generic;
using System.Data;
using DMI;
using FirebirdSql.Data.FirebirdClient;

namespace MIVENIX
{
    /// <summary>
    /// A prestation (table PRESTATION): what a person is served on a service, with its daily
    /// capacity NB_PLACE (0 or null: no limit).
    /// </summary>
    public class Prestation
    {
        public int id;
        public string designation = "";
        public Service service;
        public bool RemisePossible;
        public bool archiverPassage;
        public int nbPlace;

        public void loadFromBase(DataConnectionOCS dataConnection)
        {
            FbCommand cmd = new FbCommand("select * from PRESTATION where ID = @id");
            cmd.Parameters.AddWithValue("@id", id);
            DataTable dt = dataConnection.Select(cmd);
            if (dt.Rows.Count == 0)
                throw new AccesException(codeAcces.Pas_acces, "Prestation " + id.ToString());
            loadFromRow(dt.Rows[0], "DESIGNATION");
            service = (Service)DMIDataRow.getInt(dt.Rows[0], "SERVICE");
        }

        /// <summary>Reads a row of PRESTATION, or of CheckAcces.GetPrestations_sql, whose designation column is named apart.</summary>
        public void loadFromRow(DataRow row, string designationColumn)
        {
            id = DMIDataRow.getInt(row, "ID");
            designation = DMIDataRow.getString(row, designationColumn);
            RemisePossible = DMIDataRow.getInt(row, "REMISE_PRINCIPE") == 1;
            archiverPassage = DMIDataRow.getInt(row, "ARCHIVAGE_PASSAGE") == 1;
            nbPlace = DMIDataRow.getInt(row, "NB_PLACE");
        }

        /// <summary>
        /// Refuses with Quota_Prestation_jour once the accepted or forced passages of the day reach
        /// NB_PLACE; for reservations the day is the reserved meal's day.
        /// </summary>
        public void checkNPassageMaxJour(DataConnectionOCS dataConnection, Service service, DateTime jour)
        {
            if (nbPlace <= 0)
                return;
            FbCommand cmd = new FbCommand("select count(*) from PASSAGE where PRESTATION = @prestation and SERVICE = @service" +
                " and (REFUS = 0 or FORCED = 1) and " + (service == Service.C_Reservation ? "DATE_REPAS_RESA" : "JOUR") + " = @jour");
            cmd.Parameters.AddWithValue("@prestation", id);
            cmd.Parameters.AddWithValue("@service", (int)service);
            cmd.Parameters.AddWithValue("@jour", jour.Date);
            if (Convert.ToInt32(dataConnection.Select(cmd).Rows[0][0]) >= nbPlace)
                throw new AccesException(codeAcces.Quota_Prestation_jour);
        }

        /// <summary>
        /// The restaurant prestations open on that weekday whose access hours meet the meal's hours
        /// (any meal when repas is 0), and for which the person's regime has a tariff this year.
        /// </summary>
        public static List<Prestation> getPrestationListOfRepas_WithTarifIndividu(DataConnectionOCS dataConnection, DateTime jour, int repas, int individu)
        {
            FbCommand cmd = new FbCommand("select distinct p.* from PRESTATION p" +
                " join ACCES a on a.PRESTATION = p.ID and a.REGROUPEMENT = 1" +
                " join HEURE_ACCES h on h.ACCES = a.ID" +
                (repas != 0 ? " join REPAS r on r.ID = @repas and cast(h.HEURE_DEBUT as time) < cast(r.HEURE_FIN as time)" +
                    " and cast(h.HEURE_FIN as time) > cast(r.HEURE_DEBUT as time)" : "") +
                " join TARIF t on t.PRESTATION = p.ID and t.ANNEE = (select ANNEECOURANTE from PARAMETRES_GENERAUX)" +
                " join INDIVIDU i on i.REGIME = t.REGIME" +
                " where i.ID = @individu and p.SERVICE = @service and a." + DMIDateTime.DayOfWeekToFrenchString(jour) + " = 1");
            if (repas != 0)
                cmd.Parameters.AddWithValue("@repas", repas);
            cmd.Parameters.AddWithValue("@individu", individu);
            cmd.Parameters.AddWithValue("@service", (int)Service.C_Restauration);
            List<Prestation> list = new List<Prestation>();
            foreach (DataRow row in dataConnection.Select(cmd).Rows)
            {
                Prestation p = new Prestation();
                p.loadFromRow(row, "DESIGNATION");
                p.service = (Service)DMIDataRow.getInt(row, "SERVICE");
                list.Add(p);
            }
            return list;
        }
    }
}
