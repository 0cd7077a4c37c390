/*
 * Tests the passage counters of the restaurant. These are the per-reader and total counts of the
 * current meal's passages from PassageCompteur, and the lunch reservation counts kept by the
 * static CompteurResaDejeuner. The first test clears the shared lunch counter's private static
 * instance by reflection, so that it is built again from this test's database. Later it moves the
 * counter's kept date back a day to check that the date is taken again. The second test checks
 * that when the meal changes, each reader is counted for the new meal only.
 */
using System;
using System.Reflection;
using MIVENIX;
using Xunit;

namespace Tests
{
    [Collection("database")]
    public class CompteurTests
    {
        [Fact]
        public void CountersCountTheMealsPassagesPerReaderAndTheLunchBookings()
        {
            DataConnectionOCS db = DataOCSLoaderTests.Passages();
            // the shared lunch counter keeps the meal hours of the first database it saw
            typeof(CompteurResaDejeuner).GetField("_compteurResa", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);

            PassageCompteur compteur = new PassageCompteur(db, Service.C_Restauration, null);
            PassageCompteurOnreaderList counts = compteur.getCountPassage();
            // From the Passages fixture, reader 1 has passages 1 and 2. Reader 2 has only passage
            // 3, refused but forced, since passage 4 is refused and not forced. That gives 2, 1
            // and a total of 3, and yesterday's passage 5 is left out.
            Assert.Equal(new[] { 2, 1, 3 }, new[] { counts.getCount(1), counts.getCount(2), counts.getCount() });
            // A new accepted passage on reader 2 for meal 2 must be seen by the next call, so
            // reader 2 goes from 1 to 2.
            db.Exec("insert into PASSAGE (ID, SERVICE, LECTEUR, JOUR, REFUS, IDREPAS, TYPE_PASSAGE) values (" + db.getID("PASSAGE") + ", 1, 2, current_date, 0, 2, 0)");
            Assert.Equal(2, compteur.getCountPassage().getCount(2));

            // Both bookings of the fixture have a DATE_REPAS_RESA of today, so the lunch date
            // found is today.
            Assert.Equal(DateTime.Today, CompteurResaDejeuner.getCurrentDateRepasResa(db).Date);
            Assert.Equal(2, CompteurResaDejeuner.getCountResasOfDejeuner(db, false));
            // With the flag set, the count drops from 2 to 1. In the fixture only booking 6 is
            // referenced by a passage (passage 2).
            Assert.Equal(1, CompteurResaDejeuner.getCountResasOfDejeuner(db, true));
            CompteurResaDejeuner.CompteResaInfos resas = CompteurResaDejeuner.getCountResasRestantOfDejeuner(db);
            // Of the two bookings, one is left and one is used.
            Assert.Equal(new[] { 1, 1 }, new[] { resas.resaRestantes, resas.resaUsed });

            // the program ran overnight: the lunch date it kept is yesterday's, today's lunch is not over
            object compteurResa = typeof(CompteurResaDejeuner).GetField("_compteurResa", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
            // The kept date is set on the private instance field of the shared counter, read just
            // above.
            typeof(CompteurResaDejeuner).GetField("_currentDateRepasResa", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(compteurResa, DateTime.Now.AddDays(-1));
            // A stale kept date still gives the same count of 2, and the date asked for next is
            // today again.
            Assert.Equal(2, CompteurResaDejeuner.getCountResasOfDejeuner(db, false));
            Assert.Equal(DateTime.Today, CompteurResaDejeuner.getCurrentDateRepasResa(db).Date);
        }

        [Fact]
        public void AfterTheMealChangesAReaderWithoutPassageInTheNewMealCountsNone()
        {
            // Meal 2 runs from 11:00 to 14:00 and meal 3 from 18:00 to 21:00. The passage text
            // below is completed with the reader and the meal.
            DataConnectionOCS db = TestDatabase.Empty(
                "insert into REPAS (ID, HEURE_DEBUT, HEURE_FIN) values (2, '1899-12-30 11:00:00', '1899-12-30 14:00:00')",
                "insert into REPAS (ID, HEURE_DEBUT, HEURE_FIN) values (3, '1899-12-30 18:00:00', '1899-12-30 21:00:00')");
            string passage = "insert into PASSAGE (ID, SERVICE, JOUR, REFUS, TYPE_PASSAGE, LECTEUR, IDREPAS) values (gen_id(PASSAGE, 1), 1, current_date, 0, 0, ";
            TestDatabase.Exec(db, passage + "3, 2)", passage + "3, 2)");
            PassageCompteur compteur = new PassageCompteur(db, Service.C_Restauration, null);
            // At noon meal 2 is current, so the two passages on reader 3 with IDREPAS 2 are
            // counted.
            Assert.Equal(2, compteur.getCountPassage(DateTime.Today.AddHours(12)).getCount(3));

            // Two dinner passages are added on reader 1 for meal 3.
            TestDatabase.Exec(db, passage + "1, 3)", passage + "1, 3)");
            PassageCompteurOnreaderList dinner = compteur.getCountPassage(DateTime.Today.AddHours(19));

            // At 19:00 meal 3 is current. Reader 1 has 2, and reader 3 has 0 although it had lunch
            // passages, so the total is 2.
            Assert.Equal(new[] { 2, 0, 2 }, new[] { dinner.getCount(1), dinner.getCount(3), dinner.getCount() });
            // yesterday's dinner, with no passage since the last count
            Assert.Equal(0, compteur.getCountPassage(DateTime.Today.AddDays(-1).AddHours(19)).getCount());
        }
    }
}
