/*
 * Checks meal booking through CheckAccesModule and ReservationControl. Bookable opens every
 * weekday for booking, Requests builds one person's requests from reader 1, and Booking inserts
 * ready-made service-4 PASSAGE rows. saveIndividuResa writes the accepted requests and sets a
 * codeAcces on each, which the tests compare. Refused requests must leave no new granted booking
 * row.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DMI;
using MIVENIX;
using Xunit;

namespace Tests
{
    [Collection("database")]
    public class ReservationTests
    {
        /// <summary>
        /// The restaurant site where every day may be booked until the midnight that starts it
        /// (RESA_JOURS: JOUR_RESERVER d closes at 30.12.1899 + d days, Monday = 1).
        /// </summary>
        static DataConnectionOCS Bookable(params string[] more)
        {
            List<string> sql = new List<string>();
            // One row per weekday, d = 1 to 7.
            for (int d = 1; d <= 7; d++)
                sql.Add("insert into RESA_JOURS (JOUR_RESERVER, FIN) values (" + d + ", " + DMIFirebird.ToSQLJourHeure(DMIFirebird.dateO.AddDays(d)) + ")");
            // Extra statements run after the windows, over the restaurant data.
            sql.AddRange(more);
            return CheckAccesModuleTests.Restaurant(sql.ToArray());
        }

        /// <summary>Marie's requests from reader 1 to book these days.</summary>
        static IndividuResaInfos Requests(params DateTime[] days)
        {
            IndividuResaInfos resas = new IndividuResaInfos();
            // Person 10 with badge 12345, the person seeded by Restaurant.
            resas.individuInfos = new IndivInfoBase(10, "DUPONT Marie", "12345");
            foreach (DateTime day in days)
            {
                ResaInfos ri = new ResaInfos();
                ri.jourReserved = day;
                ri.jourOfResa = DateTime.Now;
                ri.lecteur = 1;
                resas.resas.Add(ri);
            }
            return resas;
        }

        /// <summary>
        /// A booking made today for the given day, with service 4, prestation 1 and amount 3.50.
        /// </summary>
        static string Booking(int id, int individu, DateTime day)
        {
            return "insert into PASSAGE (ID, INDIVIDU, JOUR, SERVICE, PRESTATION, REFUS, MONTANT, DATE_REPAS_RESA) values (" + id + ", " + individu + ", current_date, 4, 1, 0, 3.50, " + DMIFirebird.ToSQLJour(day) + ")";
        }

        [Fact]
        public void BookingsAreListedAndCancelled()
        {
            DataConnectionOCS db = Bookable();
            CheckAccesModule module = new CheckAccesModule(db);
            DateTime day1 = DateTime.Today.AddDays(1), day2 = DateTime.Today.AddDays(2);

            // Days are given out of order, day2 then day1. Both must be granted and stored.
            IndividuResaInfos saved = module.saveIndividuResa(Requests(day2, day1));

            Assert.All(saved.resas.Cast<ResaInfos>(), ri => Assert.Equal(codeAcces.Passage_Autorise, ri.codeRetour));
            Assert.Equal(2, db.SelectInt("select count(*) from PASSAGE where INDIVIDU = 10 and SERVICE = 4 and REFUS = 0 and PRESTATION = 1"));
            SendCheckAccesInfo input = CheckAccesModuleTests.Badge("12345", 1);
            input.dateTime = DateTime.Today;
            IndividuResaInfos listed = module.getIndividuResaInfos(input);
            // Sorted before comparing, so the listing order does not matter.
            Assert.Equal(new[] { day1, day2 }, listed.resas.Cast<ResaInfos>().Select(ri => ri.jourReserved).OrderBy(d => d));

            // The next booking for person 10 at reader 1 is day1. Deleting day2 through doDelete
            // then leaves PASSAGE empty.
            ResaDeletedInfos next = module.deleteNextResa(10, 1);
            Assert.Equal(ResaDeletedInfos.Result.OK, next.result);
            Assert.Equal(day1, next.date_repas_resa);
            listed.resas.Cast<ResaInfos>().Single(ri => ri.jourReserved == day2).doDelete = true;
            module.saveIndividuResa(listed);

            Assert.Equal(0, db.SelectInt("select count(*) from PASSAGE"));
        }

        [Theory]
        [InlineData(-1, 0, "", codeAcces.DateResaDepassee)]
        [InlineData(0, 0, "", codeAcces.Resa_Fermee)]
        [InlineData(1, 0, "insert into CONGE (DEBUT, FIN) values (current_date + 1, current_date + 1)", codeAcces.Resa_Fermee)]
        [InlineData(1, 0, "insert into PASSAGE (ID, INDIVIDU, JOUR, SERVICE, PRESTATION, REFUS, DATE_REPAS_RESA) values (1, 10, current_date, 4, 1, 0, current_date + 1)", codeAcces.Deja_Reserve)]
        [InlineData(1, 0, "update PRESTATION set NB_RESERVATION = 1; insert into PASSAGE (ID, INDIVIDU, JOUR, SERVICE, PRESTATION, REFUS, DATE_REPAS_RESA) values (1, 11, current_date, 4, 1, 0, current_date + 1)", codeAcces.Resa_max_Atteind)]
        [InlineData(1, 0, "insert into CALENDRIER_ACCES (INDIVIDU, JOUR, NOACCES) values (10, current_date + 1, 1)", codeAcces.CalendrierNoAcces)]
        [InlineData(1, 0, "delete from ACCES where ID = 2", codeAcces.Mauvais_Jour)]
        [InlineData(1, 1, "update TARIF set PRESTATION = 2", codeAcces.Tarif_Indisponible)]
        [InlineData(1, 0, "update TARIF set PREPAIEMENT = 1, DEBIT_RESA = 1", codeAcces.Droits_Epuises)]
        public void BookingIsRefused(int day, int prestation, string sql, codeAcces expected)
        {
            // Splitting on ';' lets one case run two statements. An empty string runs none.
            DataConnectionOCS db = Bookable(sql.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries));
            IndividuResaInfos request = Requests(DateTime.Today.AddDays(day));
            ((ResaInfos)request.resas[0]).prestation = prestation;

            new CheckAccesModule(db).saveIndividuResa(request);

            // For example, day -1 is yesterday and gives DateResaDepassee. Day 0 is today, whose
            // window closed at its own midnight, and gives Resa_Fermee.
            Assert.Equal(expected, ((ResaInfos)request.resas[0]).codeRetour);
            // ID 1 is excluded because several cases insert that row beforehand.
            Assert.Equal(0, db.SelectInt("select count(*) from PASSAGE where INDIVIDU = 10 and SERVICE = 4 and REFUS = 0 and ID <> 1"));
        }

        [Fact]
        public void WeeklyQuotaCountsTheBookedDays()
        {
            DataConnectionOCS db = Bookable("update TARIF set NJOURS_SEMAINE = 2");
            // Monday of next week, so all three days fall in one future week. With NJOURS_SEMAINE
            // = 2, the first two are granted and the third gets Resa_max_Atteind.
            DateTime monday = DMIDateTime.lundiOfWeek(DateTime.Today).AddDays(7);
            IndividuResaInfos request = Requests(monday, monday.AddDays(1), monday.AddDays(2));

            new CheckAccesModule(db).saveIndividuResa(request);

            Assert.Equal(new[] { codeAcces.Passage_Autorise, codeAcces.Passage_Autorise, codeAcces.Resa_max_Atteind },
                request.resas.Cast<ResaInfos>().Select(ri => ri.codeRetour).ToArray());
        }

        [Fact]
        public void BookingIsNotCancelledOnceConsumedOrClosed()
        {
            // Rows 1 and 4 are today's bookings and row 3 is tomorrow's. Row 2 is a service-1
            // passage with RESERVATION 1.
            DataConnectionOCS db = Bookable(Booking(1, 10, DateTime.Today), Booking(3, 10, DateTime.Today.AddDays(1)), Booking(4, 10, DateTime.Today),
                "insert into PASSAGE (ID, INDIVIDU, JOUR, SERVICE, PRESTATION, REFUS, RESERVATION) values (2, 10, current_date, 1, 1, 0, 1)");
            CheckAccesModule module = new CheckAccesModule(db);
            IndividuResaInfos cancel = Requests(DateTime.Today);
            ResaInfos closed = (ResaInfos)cancel.resas[0];
            // Cancels row 4 through its id. Today's window is closed, so the expected code is
            // Resa_Fermee.
            closed.id_ocs = 4;
            closed.doDelete = true;

            module.saveIndividuResa(cancel);

            Assert.Equal(codeAcces.Resa_Fermee, closed.codeRetour);
            Assert.False(module.deleteReservation(1));
            Assert.True(module.deleteReservation(3));
            // Only row 3 is gone: rows 1, 2 and 4 remain.
            Assert.Equal(new[] { 1, 2, 4 }, db.Select("select ID from PASSAGE order by ID").Rows.Cast<System.Data.DataRow>().Select(r => (int)r[0]));
        }

        [Fact]
        public void BookingWindowGivesTheDayToBook()
        {
            // 1 January 2024 is a Monday, matching 31.12.1899 as day 1 in the windows below.
            DateTime monday = new DateTime(2024, 1, 1);
            DataConnectionOCS db = TestDatabase.Empty(
                // Friday from Monday 08:00 to Thursday 10:00; Monday from Friday 12:00 over the weekend
                // to Monday 08:00; Saturday on Thursday 10:00-11:00 at reader 2 only
                "insert into RESA_JOURS (JOUR_RESERVER, DEBUT, FIN) values (5, '1899-12-31 08:00', '1900-01-03 10:00')",
                "insert into RESA_JOURS (JOUR_RESERVER, DEBUT, FIN) values (1, '1900-01-04 12:00', '1899-12-31 08:00')",
                "insert into RESA_JOURS (JOUR_RESERVER, DEBUT, FIN, LECTEUR) values (6, '1900-01-03 10:00', '1900-01-03 11:00', 2)");
            ReservationControl control = new ReservationControl(db);
            // Returns either the day to book or the refusal code thrown as AccesException, so both
            // outcomes can be compared.
            Func<DateTime, object> dayToBook = moment =>
            {
                ResaInfos ri = new ResaInfos();
                ri.jourOfResa = moment;
                ri.lecteur = 1;
                try { control.loadJourReserver_fromTableResaJours(ri); } catch (AccesException ex) { return ex.Code; }
                return ri.jourReserved;
            };

            // Wednesday 09:00 falls in Friday's window (Monday 08:00 to Thursday 10:00), so it
            // books Friday 5 January.
            Assert.Equal(monday.AddDays(4), dayToBook(monday.AddDays(2).AddHours(9)));
            // Saturday 10:00 falls in Monday's window (Friday 12:00 to Monday 08:00), so it books
            // Monday 8 January.
            Assert.Equal(monday.AddDays(7), dayToBook(monday.AddDays(5).AddHours(10)));
            // Thursday 10:30 is only open at reader 2, and this request comes from reader 1.
            Assert.Equal(codeAcces.Resa_Fermee, dayToBook(monday.AddDays(3).AddHours(10.5)));
            // Thursday 12:00 falls between Friday's window end and Monday's window start.
            Assert.Equal(codeAcces.Resa_Fermee, dayToBook(monday.AddDays(3).AddHours(12)));
            ResaInfos friday = new ResaInfos();
            friday.jourReserved = monday.AddDays(4);
            // Friday 5 January closes on Thursday 4 January at 10:00.
            Assert.Equal(monday.AddDays(3).AddHours(10), control.getFinResa(friday));
        }
    }
}
