using System.Data;
using DMI;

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
    }
}
