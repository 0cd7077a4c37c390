/*
 * Counts lunch reservations for the current reservation date through one shared instance, built
 * lazily, that holds the meal's end time and the date being counted. Each public method first
 * creates that instance under lock_currentDateRepasResa, loading the REPAS row for idRepas, and
 * then asks it for the date. That date moves to the next meal day from the database once today's
 * end time has passed. Counts cover PASSAGE rows with service 4, that date and idRepas, that were
 * accepted or forced. A reservation counts as used when another passage points to it through its
 * reservation column.
 */
using System;
using DMI;
using System.Data;
namespace MIVENIX
{
    public class CompteurResaDejeuner
    {

        /// <summary>
        /// Assigned before loadfrombase runs, so if that load throws, the instance keeps the 11:00
        /// and 14:00 defaults and is never loaded again.
        /// </summary>
        private static CompteurResaDejeuner _compteurResa = null;

        public static int getCountResasOfDejeuner(DataConnectionOCS dataconnection, bool onlyResaRestant)
        {
            lock (lock_currentDateRepasResa)
                if (_compteurResa == null)
                {
                    _compteurResa = new CompteurResaDejeuner();
                    _compteurResa.loadfrombase(dataconnection);
                }
            DateTime currentDateResa = _compteurResa.currentDateRepasResa(dataconnection);
            // COMPTE POUR LIMITE DE RESERVATION DES ETUDIANTS
            
            string SQLquery =
                " select count(p.id) as CountPassages " +
                " from PASSAGE p " +
                (onlyResaRestant ? " left join passage p2 on p2.reservation = p.id " : "") +
                " where ((p.refus=0)or(p.refus>0 and p.forced=1)) " +
                " and p.service = 4 " +
                " and p.DATE_REPAS_RESA = " + currentDateResa.ToSQLJour() +
                " and p.idrepas= " + idRepas.ToString() +
                (onlyResaRestant ? " and p2.RESERVATION is null " : "");
            // With onlyResaRestant, the left join keeps only reservations that no passage refers
            // to, so the result is the reservations still unused; without it, every valid
            // reservation counts.
            return dataconnection.SelectInt(SQLquery);
        }
        public struct CompteResaInfos
        {
            public int resaRestantes;
            public int resaUsed;
            public DateTime dateRepasResa;
        }

        /// <summary>
        /// Reservation, pour Dejeuner, pour le jour courant
        /// </summary>
        /// <param name="dataconnection"></param>
        /// <returns></returns>
        public static DateTime getCurrentDateRepasResa(DataConnectionOCS connection)
        {
            lock (lock_currentDateRepasResa)
                if (_compteurResa == null)
                {
                    _compteurResa = new CompteurResaDejeuner();
                    _compteurResa.loadfrombase(connection);
                }
            return _compteurResa.currentDateRepasResa(connection);
        }
        /// <summary>
        /// Reservation, pour Dejeuner, pour le jour courant
        /// </summary>
        /// <param name="dataconnection"></param>
        /// <returns></returns>
        public static CompteResaInfos getCountResasRestantOfDejeuner(DataConnectionOCS dataconnection)
        {
            lock (lock_currentDateRepasResa)
                if (_compteurResa == null)
                {
                    _compteurResa = new CompteurResaDejeuner();
                    _compteurResa.loadfrombase(dataconnection);
                }
            DateTime currentDateResa = _compteurResa.currentDateRepasResa(dataconnection);
            // COMPTE POUR LIMITE DE RESERVATION DES ETUDIANTS

            string SQLquery =
                " select count(p.id) as CountPassages " +
                " , p2.service as service" +
                " from PASSAGE p " +
                " left join passage p2 on p2.reservation = p.id " +
                " where ((p.refus=0)or(p.refus>0 and p.forced=1)) " +
                " and p.service = 4 " +
                " and p.DATE_REPAS_RESA = " + currentDateResa.ToSQLJour() +
                " and p.idrepas= " + idRepas.ToString() + 
                " group by p2.service ";
            DataTable dt = dataconnection.Select(SQLquery);


            CompteResaInfos countResasInfos;
            countResasInfos.resaRestantes = 0;
            countResasInfos.resaUsed = 0;
            countResasInfos.dateRepasResa = currentDateResa;

            // Rows are grouped by the linked passage's service, and a null service means no
            // passage used the reservation. Example: rows (null, 12), (1, 30) and (3, 5) give 12
            // remaining and 35 used.
            foreach (System.Data.DataRow r in dt.Rows)
            {
                if (r[1] == System.DBNull.Value)
                    countResasInfos.resaRestantes += System.Convert.ToInt32(r[0]);
                else
                    countResasInfos.resaUsed += System.Convert.ToInt32(r[0]);
            }

            return countResasInfos;
        }

        /// <summary>
        /// Read on every count but only once at load, so changing it later does not reload the meal
        /// hours.
        /// </summary>
        static public int idRepas = 2;


        TimeSpan _endDejeunerTime = new TimeSpan(14, 0, 0);
        TimeSpan _startDejeunerTime = new TimeSpan(11, 0, 0);

        private CompteurResaDejeuner() { }
        private void loadfrombase(DataConnectionOCS connection)
        {
            // reprendre les horaires resa
            DataTable dtRepas = connection.Select("select HEURE_DEBUT, HEURE_FIN from REPAS where id = " + idRepas.ToString());

            // Only the hour and minute of HEURE_DEBUT and HEURE_FIN are kept. An empty result
            // throws on Rows[0].
            DateTime dtRepasHD = (DateTime)dtRepas.Rows[0][0];
            this._startDejeunerTime = new TimeSpan(dtRepasHD.Hour, dtRepasHD.Minute, 0);

            dtRepasHD = (DateTime)dtRepas.Rows[0][1];
            this._endDejeunerTime = new TimeSpan(dtRepasHD.Hour, dtRepasHD.Minute, 0);

        }
        DateTime _currentDateRepasResa = DateTime.Now;
        private DateTime currentDateRepasResa(DataConnectionOCS connection)
        {
            // Once today's lunch end has passed, move to the next meal day from the database.
            // Before that the date is today, also when the one kept was taken on an earlier day.
            if (_currentDateRepasResa.Date < DateTime.Now.Date)
                _currentDateRepasResa = DateTime.Now;
            // Example: with an end of 14:00, a call at 14:30 today fetches the next meal day. Once
            // the kept date is later than today this test fails, so the database is not queried
            // again until that day.
            if (_currentDateRepasResa.Date <= DateTime.Now.Date && _endDejeunerTime < DateTime.Now.TimeOfDay)
            {
                lock (lock_currentDateRepasResa)
                {
                    _currentDateRepasResa = DataOCSLoader.getNextJourOfRepas(connection, idRepas);
                }
            }
            return _currentDateRepasResa;
        }

        private static object lock_currentDateRepasResa = new object();
    }
}
