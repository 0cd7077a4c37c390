/*
 * Validates reservations against weekly booking windows, holidays and limits, and throws
 * AccesException with a codeAcces reason on refusal. Windows in RESA_JOURS are timestamps offset
 * from DMIFirebird.dateO by weekday and time. loadJourReserver_fromTableResaJours maps the booking
 * moment onto that reference week to find the day being booked, and getFinResa and checkFinResa
 * apply the deadline. checkReservation stores the request, then runs the holiday, already-reserved
 * and per-prestation capacity checks in that order. A static flag, cached under a lock, says
 * whether reservations are active at all.
 */
using System;
using System.Data;
using DMI;






namespace MIVENIX
{
    public class ReservationControl
    {
        private DataConnectionOCS _data;
        private ResaInfos _resa;
        private static object lockObject = new object();


        /// <summary>
        /// Stays Unknown until loaded. After that, loadgeneralParamsFrombase returns at once, and
        /// only the force variant reads the database again.
        /// </summary>
        private static DMI.DMIBool isActive_ = DMI.DMIBool.Unknown;
        public static bool isActive()
        {
            return (isActive_ == DMI.DMIBool.True);
        }

        /// <summary>
        /// Active when the reservation service row has actif = 1 and at least one meal allows
        /// booking or RESA_JOURS has rows. A query failure sets it active.
        /// </summary>
        public static void loadgeneralParamsFrombase(DataConnectionOCS dataConnection)
        {
            if (isActive_ != DMIBool.Unknown)
                return;//déja déterminé

            DMIBool newValue = DMIBool.False;

            try
            {
                if (dataConnection.SelectInt("select actif from SERVICE where id=" +
                            ((int)Service.C_Reservation).ToString()) == 1)
                {
                    if (dataConnection.SelectInt(@"select count(*) as N   from REPAS where RESA_POSSIBLE = 1")
                        > 0 
                        || dataConnection.SelectInt(@"select count(*) as N from RESA_JOURS") > 0)
                        newValue = DMIBool.True;
                }
            }
            catch
            {
                //il se peut que le service soit inconnu dans la base
                //on laisse à true pour signaler qu'on veut forcer la saisie de 
                //resa
                newValue = DMIBool.True;
            }

            // Only the write is locked. The Unknown test at the top reads without the lock.
            lock (lockObject)
            {
                if (isActive_ != newValue)
                    isActive_ = newValue;
            }

        }

        public static void forceloadgeneralParamsFrombase(DataConnectionOCS dataConnection)
        {
            isActive_ = DMI.DMIBool.Unknown;
            loadgeneralParamsFrombase(dataConnection);
            
        }

        public ReservationControl(DataConnectionOCS database)
        {
            _data = database;
        }

        /// <summary>
        /// Renvoi dans v_resa.jourReserved le jour de la semaine pour lequel on fait la resa.
        /// </summary>
        public void loadJourReserver_fromTableResaJours(ResaInfos v_resa)
        {
            if (v_resa == null)
                v_resa = new ResaInfos();

            // Projects the booking moment onto the reference week: dateO, plus the weekday number
            // in days, plus the time of day. This lets it be compared directly with debut and fin.
            DateTime jourHeureSemaineRef = DMIFirebird.dateO.AddDays(DMIDateTime.DayOfWeekToInt( v_resa.jourOfResa)).Add(v_resa.jourOfResa.TimeOfDay) ;
            string v_jourTimestr = DMIFirebird.ToSQLJourHeure(jourHeureSemaineRef);

            // Accepts a moment strictly inside a normal window. A window whose debut is later than
            // its fin wraps round the end of the reference week, and a moment after its debut or
            // before its fin falls inside it.
            string req = " select * from RESA_JOURS " +
                               " where  (( " + v_jourTimestr + " > debut) and (" + v_jourTimestr + "< fin)) " +
                               "   or ((" + v_jourTimestr + " > debut) and (debut > fin)) " +
                               "   or ((" + v_jourTimestr + " < fin) and (debut > fin))" ;

            DataTable dt = _data.Select(req);

            if (dt.Rows.Count == 0)
                throw new AccesException(codeAcces.Resa_Fermee);

            // Prefers a window tied to this reader and falls back to the first open window.
            DataRow[] row = dt.Select(" lecteur = " + v_resa.lecteur.ToString());
            DataRow drow=null;

            if (row.Length ==0)
                drow = dt.Rows[0];
            else
                drow = row[0];

            // A caller with a reader is refused when the chosen window is tied to a different
            // reader. A window with a NULL reader serves any reader.
            if (v_resa.lecteur != 0 &&
                 drow["lecteur"] != System.DBNull.Value && 
                 (int)drow["lecteur"] != v_resa.lecteur)
                throw new AccesException(codeAcces.Resa_Fermee);

            // The window's prestation is used only when the caller left it at 0. A NULL prestation
            // gives 0.
            if (v_resa.prestation == 0)
                v_resa.prestation = drow["prestation"] != System.DBNull.Value ? (int)drow["prestation"] : 0; 

            int jourReserver = drow["JOUR_RESERVER"] != System.DBNull.Value ? (int)drow["JOUR_RESERVER"] : 0;


            // Finds the next date whose Monday-based day number equals JOUR_RESERVER, on or after
            // the booking day. Booking on day 3 for day 5 adds 2 days. Booking on day 5 for day 2
            // adds 7-5+2=4 days, into the next week. Equal numbers keep the same date.
            if (DMIDateTime.DayOfWeek_Lundi1(v_resa.jourOfResa) <= jourReserver)
                v_resa.jourReserved = v_resa.jourOfResa.AddDays(jourReserver - DMIDateTime.DayOfWeek_Lundi1(v_resa.jourOfResa)).Date;
            else 
                v_resa.jourReserved = v_resa.jourOfResa.AddDays(7 - DMIDateTime.DayOfWeek_Lundi1( v_resa.jourOfResa) + jourReserver).Date;

        }


        public void checkFinResaAtteind(ResaInfos v_resa)
        {

            // A reserved day earlier than the current date is refused before the deadline is
            // looked up.
            if (DMIDateTime.compareDate(v_resa.jourReserved, DateTime.Now) < 0)
                throw new AccesException(codeAcces.DateResaDepassee);

            checkFinResa(v_resa, getFinResa(v_resa));

        }

        public void checkFinResa(ResaInfos v_resa, DateTime fin)
        {

            // Only a deadline earlier than jourOfResa refuses. An equal time passes.
            if (fin < v_resa.jourOfResa)
                throw new AccesException(codeAcces.Resa_Fermee);
        }

        public DateTime getFinResa(ResaInfos v_resa)
        {

            // Takes windows for the reserved weekday. The prestation and reader filters are added
            // only when they are non-zero, and each also accepts NULL. The first returned row
            // supplies the deadline.
            string req = " select * from RESA_JOURS" +
                              " where JOUR_RESERVER = "+DMIDateTime.DayOfWeek_Lundi1(v_resa.jourReserved) +
                              DMIFunctions.IfThen(v_resa.prestation != 0, " and (prestation = " + v_resa.prestation.ToString() + " or prestation is null) " , "") +
                              DMIFunctions.IfThen(v_resa.lecteur !=0, " and (lecteur = " + v_resa.lecteur.ToString() + " or lecteur is null)", "");

            DataTable t = _data.Select(req);

            if (t.Rows.Count == 0)
                throw new AccesException(codeAcces.Resa_Fermee);

            Resa_jours_list.Item rj = getResaJourFromRow(t.Rows[0]);

            return rj.getFinJourAReserver(v_resa.jourReserved);
        }

        protected Resa_jours_list.Item getResaJourFromRow(DataRow row)
        {

            Resa_jours_list.Item rj = new Resa_jours_list.Item();
            rj.debut = DMIDataRow.getDateTime(row, "debut");
            rj.fin = DMIDataRow.getDateTime(row, "fin");
            rj.jour_reserver = (byte)DMIDataRow.getInt(row, "jour_reserver");
            rj.lecteur = DMIDataRow.getInt(row, "lecteur");
            rj.prestation = DMIDataRow.getInt(row, "prestation");

            return rj;
        }


        //=========================================================
        // Fonctions static
        //=========================================================

        public static DateTime currentDateFromResaJourFinOrDebut(DateTime dateheureTableResaJour)
        {


            // Removes dateO plus one day and adds the remainder to lundiOfWeek(now). A stored
            // value of dateO+3 days 11:30 therefore lands 2 days 11:30 after that date.
            TimeSpan tsDebut = dateheureTableResaJour.Subtract(DMIFirebird.dateO.AddDays(1));

            return DMIDateTime.lundiOfWeek(DateTime.Now).Add(tsDebut);

        }

        /// <summary>
        /// Same mapping as above, moved seven days later.
        /// </summary>
        public static DateTime getFinNextWeek(DateTime dateheureTableResaJour)
        {


            TimeSpan tsDebut = dateheureTableResaJour.Subtract(DMIFirebird.dateO.AddDays(1));

            return DMIDateTime.lundiOfWeek(DateTime.Now).AddDays(7).Add(tsDebut);

        }

        /// <summary>
        /// Uses the current time and reader 0, so no reader filter refuses a window. repas is not
        /// set by the load, so it keeps whatever the new ResaInfos holds.
        /// </summary>
        public static JourRepasResa getJourRepasResa(DataConnectionOCS  v_data)
        {
            ReservationControl rc= new ReservationControl(v_data);
            ResaInfos v_resa = new ResaInfos();
            v_resa.jourOfResa = DateTime.Now;
            v_resa.lecteur = 0;
            rc.loadJourReserver_fromTableResaJours(v_resa);

            JourRepasResa retj;
            retj.jour = v_resa.jourReserved;
            retj.repas = v_resa.repas;

            return retj;
        }

        public struct JourRepasResa
        {
            public DateTime jour;
            public int repas;
        }

        /// <summary>
        /// Each check throws on the first refusal, so the later checks do not run. The stored _resa
        /// is also what checkNRepasSemaine reads, so that method needs this one to have run first.
        /// </summary>
        public void checkReservation(ResaInfos v_resa)
        {
            _resa = v_resa;

            checkConges();
            checkRepasAlreadyReserved();

            checkNResaMaxForPrestation(); 

        }


        private void checkConges()
        {
            // A query failure, such as a missing conge table, counts as no holiday.
            string req = "select count(*) as N from conge where " + DMIFirebird.ToSQLJour(_resa.jourReserved) +
                         " between debut and fin";
            bool v_conge = false;
            try
            {
                v_conge = _data.SelectInt(req) > 0;
            }
            catch
            {
                //si la table conge n'existe pas on est pas concerné
            }

            if (v_conge)
                throw new AccesException(codeAcces.Resa_Fermee,"Jour de congé");
        }



        /// <summary>
        /// When the date lies in a holiday period, returns the day after that period's fin column.
        /// Otherwise, or on a query failure, returns the date unchanged. The returned day is not
        /// checked against other periods.
        /// </summary>
        public DateTime getNextJourNotCongeIfConge(DateTime jourReserved)
        {
            try
            {
                
                string req ="select debut, fin from conge where " + DMIFirebird.ToSQLJour(jourReserved) +
                             " between debut and fin";

                DataTable dt = _data.Select(req);

                if (dt.Rows.Count > 0)
                {

                    return ((DateTime)dt.Rows[0][1]).AddDays(1).Date;
                    
                }
                
                return jourReserved;
                
            }
            catch
            {
                return jourReserved;
            }

        }

        /// <summary>
        /// Filled from the person's regime in checkRepasAlreadyReserved. NULL columns leave the
        /// values from any earlier call on this instance.
        /// </summary>
        private bool _resaMultiple;
        private int _NResaMax;

        protected void  checkRepasAlreadyReserved()
        {
            
            DataTable dt = _data.Select("select NPASSAGERESTO, RESA_MULTIPLE from INDIVIDU I " +
                        " join REGIME R on r.id = i.regime where i.id="+_resa.individu.ToString());

            if (dt.Rows.Count > 0)
            {
                if(dt.Rows[0]["NPASSAGERESTO"] != DBNull.Value)
                    _NResaMax = (int)dt.Rows[0]["NPASSAGERESTO"];
                if(dt.Rows[0]["RESA_MULTIPLE"] != DBNull.Value)
                    _resaMultiple = (int)dt.Rows[0]["RESA_MULTIPLE"]==1;
            }


            // Counts accepted passages (not refused, or forced) on the reserved day for this meal.
            // When repas is 0, it counts for the prestation instead.
            int n = _data.SelectInt("select count(id) from PASSAGE p where " + DMIFunctions.IfThen(_resa.repas != 0, " IDRepas = " + _resa.repas.ToString(), " prestation = " + _resa.prestation.ToString()) +
                " and INDIVIDU = " + _resa.individu.ToString()  +
                 " and DATE_REPAS_RESA = " + DMIFirebird.ToSQLJour(_resa.jourReserved) +
                " and (REFUS =0 or forced = 1)");

            // Without multiple booking, any earlier one refuses. With it, a count reaching
            // NPASSAGERESTO refuses, and a value of 99 or more means no limit. For example, a
            // limit of 2 with 2 existing bookings is refused.
            if (!_resaMultiple && n > 0)
                throw new AccesException(codeAcces.Deja_Reserve, DMIDateTime.getFrenchJourMonthShort(_resa.jourReserved));

            if (_resaMultiple)
            {
                if(n >= _NResaMax && _NResaMax <99  )
                    throw new AccesException(codeAcces.Resa_max_Atteind);
            }


        }

        public void checkNRepasSemaine(int NJoursSemaine)
        {
            // A value of 7, zero or a negative number turns the weekly limit off.
            if (NJoursSemaine != 7 && NJoursSemaine > 0)
            {
                int jS = DMIDateTime.DayOfWeekToInt(_resa.jourReserved);
                // Brackets the week around the reserved day: jS-1 days before it to 7-jS days
                // after. jS=3 gives 2 days before and 4 after.
                DateTime lundi = _resa.jourReserved.Date.AddDays(-(jS - 1));
                DateTime dimanche = _resa.jourReserved.Date.AddDays(7 - (jS));

                // Counts distinct days in that week for the same prestation. A day counts if it
                // has a restaurant passage (service 1), or a booking not yet referenced by another
                // passage through RESERVATION, on its booked day. The call throws when the count reaches
                // NJoursSemaine.
                if (_data.SelectInt("select count(distinct coalesce(DATE_REPAS_RESA, jour)) from PASSAGE p1 " +
                 " where (INDIVIDU = " + _resa.individu.ToString() + ")"
                                + " and (REFUS = 0 or FORCED = 1) "
            + " and ((service=1  and jour >= " + DMIFirebird.ToSQLJour(lundi) + " and jour <= " + DMIFirebird.ToSQLJour(dimanche) + ")"
            + " or (service = " + ((int)Service.C_Reservation).ToString() + " and DATE_REPAS_RESA >= " + DMIFirebird.ToSQLJour(lundi) +
              " AND DATE_REPAS_RESA <= " + DMIFirebird.ToSQLJour(dimanche) +
            " and not exists (select RESERVATION from PASSAGE p2 where p1.id = p2.RESERVATION) ))"
            + " and prestation=" + _resa.prestation.ToString()) >= NJoursSemaine)
                    throw new AccesException(codeAcces.Resa_max_Atteind);
            }

        
        }

        protected void checkNResaMaxForPrestation()
        {
            DataConnectionOCS v_data = _data;
            // Only reservation-service passages for this prestation on the reserved day count
            // toward the limit.
            int nmax = v_data.SelectInt("select NB_RESERVATION from PRESTATION where id = "+_resa.prestation.ToString());
            // NB_RESERVATION of 0 or less means no limit. Bookings are refused once the existing
            // count for the day reaches nmax.
            if (nmax > 0)
                if (v_data.SelectInt(" select count(*) from PASSAGE " +
                        " where   DATE_REPAS_RESA = " + DMIFirebird.ToSQLJour(_resa.jourReserved) +
                            " and service = " + ((int)Service.C_Reservation)+
                            " and (refus = 0 or forced = 1)"+
                            " and prestation = " + _resa.prestation.ToString()) >= nmax)
                    throw new AccesException(codeAcces.Resa_max_Atteind);


        }

    }
}
