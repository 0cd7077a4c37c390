/*
 * Tests DataOCSLoader, the static loader of passages, reader settings, badge parameters,
 * uncontrolled access hours, touch-panel connection info and photos. Passages builds a fixture
 * that the counter tests also use, with every date computed from today so that the counts hold on
 * any run. The reader test changes the static badge parameters and the defaults held on reader 0.
 * For that reason its finally block restores the earlier badge parameters, sets reader 0's display
 * flags and reloads with no reader. The photo test works on the separate photo database and checks
 * that reads leave no transaction open.
 */
using System;
using FirebirdSql.Data.FirebirdClient;
using MIVENIX;
using Xunit;

namespace Tests
{
    [Collection("database")]
    public class DataOCSLoaderTests
    {
        /// <summary>
        /// Meal 2 lasting all day, its prestation 1 open only on the weekday three days from now, and
        /// today's passages: restaurant readers 1 (ids 1, 2) and 2 (3 forced, 4 refused), one of
        /// yesterday (5), and two lunch bookings for today (6, 7), 6 eaten by passage 2.
        /// </summary>
        public static DataConnectionOCS Passages()
        {
            // The escaped quotes make the format emit literal single quotes, so each value is a
            // quoted yyyy-MM-dd SQL literal ready to splice into the inserts.
            string today = DateTime.Today.ToString("\\'yyyy-MM-dd\\'"), yesterday = DateTime.Today.AddDays(-1).ToString("\\'yyyy-MM-dd\\'");
            // DayOfWeek counts from Sunday as 0, matching the order of this array. Indexing by it
            // picks the column of the weekday three days ahead, the only day the update below
            // opens.
            string day = new[] { "DIMANCHE", "LUNDI", "MARDI", "MERCREDI", "JEUDI", "VENDREDI", "SAMEDI" }[(int)DateTime.Today.AddDays(3).DayOfWeek];
            DataConnectionOCS db = TestDatabase.Empty(
                "insert into REPAS (ID, HEURE_DEBUT, HEURE_FIN) values (2, '1899-12-30 00:00:00', '1899-12-30 23:59:59')",
                "insert into PRESTATION (ID, DESIGNATION, SERVICE) values (1, 'Repas', 1)",
                "insert into ACCES (ID, PRESTATION, REGROUPEMENT, VALEUR, LUNDI, MARDI, MERCREDI, JEUDI, VENDREDI, SAMEDI, DIMANCHE) values (1, 1, 1, 1, 0, 0, 0, 0, 0, 0, 0)",
                "update ACCES set " + day + " = 1",
                "insert into HEURE_ACCES (ACCES, HEURE_DEBUT, HEURE_FIN) values (1, '1899-12-30 11:00:00', '1899-12-30 14:00:00')");
            // Each row gives ID, SERVICE, LECTEUR, JOUR, REFUS, FORCED, RESERVATION and
            // DATE_REPAS_RESA, and the shared tail adds IDREPAS 2 and TYPE_PASSAGE 0. Rows 6 and 7
            // are service 4 bookings, made yesterday for today's meal.
            foreach (string row in new[] { "1, 1, 1, " + today + ", 0, 0, null, null", "2, 1, 1, " + today + ", 0, 0, 6, null",
                "3, 1, 2, " + today + ", 3, 1, null, null", "4, 1, 2, " + today + ", 3, 0, null, null", "5, 1, 1, " + yesterday + ", 0, 0, null, null",
                "6, 4, 1, " + yesterday + ", 0, 0, null, " + today, "7, 4, 1, " + yesterday + ", 0, 0, null, " + today })
                db.Exec("insert into PASSAGE (ID, SERVICE, LECTEUR, JOUR, REFUS, FORCED, RESERVATION, DATE_REPAS_RESA, IDREPAS, TYPE_PASSAGE) values (" + row + ", 2, 0)");
            return db;
        }

        [Fact]
        public void CountsTodaysPassagesOfTheMealAndFindsTheNextDayOfTheMeal()
        {
            DataConnectionOCS db = Passages();

            // Passages 1, 2 and 3 of today are counted: 3 is refused but forced, 4 is refused and
            // not forced, and 5 is yesterday's.
            Assert.Equal(3, DataOCSLoader.getCountPassage(db, Service.C_Restauration, false, null));
            // Limited to reader 2, only the forced passage 3 is counted.
            Assert.Equal(1, DataOCSLoader.getCountPassage(db, Service.C_Restauration, false, new[] { 2 }));
            // The reservation service counts the two bookings 6 and 7.
            Assert.Equal(2, DataOCSLoader.getCountPassage(db, Service.C_Reservation, false, null));
            // The rows are {reader, count}: reader 1 has 2 and reader 2 has 1.
            Assert.Equal(new[,] { { 1, 2 }, { 2, 1 } }, DataOCSLoader.getCountPassageByReader(db, Service.C_Restauration, DateTime.Now));
            long id = db.getID("PASSAGE");
            // The id just taken from the PASSAGE generator is the value reported as the last
            // passage added.
            Assert.Equal(id, DataOCSLoader.lastPassageAdded(db));
            // Meal 2's prestation is open only on the weekday three days ahead, so that day is the
            // next one found.
            Assert.Equal(DateTime.Today.AddDays(3), DataOCSLoader.getNextJourOfRepas(db, 2).Date);
        }

        [Fact]
        public void LoadsTheReaderOverTheSiteDefaultsAndTheBadgeParameters()
        {
            DataConnectionOCS db = TestDatabase.Empty(
                "insert into TOUCHPANEL_PARAMS (DISPLAY_PHOTOS) values (1)",
                "insert into LECTEUR (ID, DISPLAY_SOLDE, DISPLAY_SOLDE_STUDENT, DISPLAY_SOLDE_POSTPAIEMENT) values (0, 0, 0, 1)",
                "insert into LECTEUR (ID, DESIGNATION, SERVICE, PRESTATION, REPAS, ENTREE, SERVICE_HORS_RESA, NO_RECORD_PASSAGE, ANTI_PASS_BACK_SEC, DISPLAY_SOLDE_STUDENT) values (1, 'Self', 4, 3, 2, 1, 1, 1, 30, 1)",
                "insert into SITES (ID) values (7)", "insert into SITES (ID) values (8)",
                "insert into PARAM_BADGES (MODELE_BADGE, AUTORISER_SITE_0, CONTROLER_MODULO) values (13, 1, 1)",
                "insert into MODELEBADGE_FOR_BADGES (BADGE_DEBUT, BADGE_FIN, MODELEBADGE) values (100, 199, 14)");
            // Badge.badgeParams is static and shared. It is saved and set to null so that
            // LoadBadgeParams fills it from this database, and it is put back in finally.
            BadgeParams before = Badge.badgeParams;
            Badge.badgeParams = null;
            try
            {
                ReaderBase reader = new ReaderBase(1);
                // Reader 1's row is read over the defaults of reader 0. SERVICE 4 comes back as
                // C_Reservation, ENTREE 1 as DMIBool.True, and SERVICE_HORS_RESA 1 as
                // C_Restauration.
                DataOCSLoader.LoadReader(db, reader);
                Assert.Equal(new object[] { "Self", Service.C_Reservation, 3, 2, true, 30, DMI.DMIBool.True, Service.C_Restauration },
                    new object[] { reader.name, reader.service, reader.prestationResa, reader.repasResa, reader.noRecordPassage, reader.AntiPassBack_sec, reader.entree, reader.service_hors_resa });
                // The photo flag comes from TOUCHPANEL_PARAMS. Solde and postpaiement come from
                // reader 0 because reader 1 does not set them, while reader 1's
                // DISPLAY_SOLDE_STUDENT of 1 wins over reader 0's 0.
                Assert.Equal(new[] { true, false, true, true }, new[] { reader.display_photo, reader.display_solde, reader.display_solde_student, reader.display_solde_postpaiment });

                // Site ids come from SITES and the model from PARAM_BADGES. The
                // MODELEBADGE_FOR_BADGES range of 100 to 199 gives badge 150 ModeleSYTEL, which is
                // also why haveBadgeSytel is true.
                DataOCSLoader.LoadBadgeParams(db, null);
                BadgeParams p = Badge.badgeParams;
                Assert.Equal(new[] { 7, 8 }, p.sitesID);
                Assert.Equal(new object[] { ModeleBadge.ModeleSTID_CarteJeuneMidiPyr, true, true, ModeleBadge.ModeleSYTEL, true },
                    new object[] { p.modelebadge, p.autoriser_site_0, p.controler_modulo, p.getModeleBadgeFromRange(150), p.haveBadgeSytel });
            }
            finally
            {
                Badge.badgeParams = before;
                // Sets reader 0's display flags to 1, 1 and 0, then reloads the defaults with no
                // reader, so that other tests see those values.
                TestDatabase.Exec(db, "update LECTEUR set DISPLAY_SOLDE = 1, DISPLAY_SOLDE_STUDENT = 1, DISPLAY_SOLDE_POSTPAIEMENT = 0 where ID = 0");
                DataOCSLoader.LoadReader(db, null);
            }
        }

        [Fact]
        public void LoadsTheOpeningHoursOfUncontrolledAccessAndLogsTouchPanelConnections()
        {
            DataConnectionOCS db = TestDatabase.Empty(
                "insert into LECTEUR (ID, DESIGNATION) values (1, 'Portail')", "insert into LECTEUR_TOUCHPANEL (ID) values (1)",
                "insert into PRESTATION (ID, DESIGNATION, SERVICE, NO_CONTROL) values (5, 'Acces', 3, 1)",
                "insert into PRESTATION_LECTEUR (PRESTATION, LECTEUR) values (5, 1)",
                "insert into ACCES (ID, PRESTATION, LUNDI, MARDI, MERCREDI, JEUDI, VENDREDI, SAMEDI, DIMANCHE) values (7, 5, 1, 0, 0, 0, 0, 0, 0)",
                "insert into HEURE_ACCES (ACCES, HEURE_DEBUT, HEURE_FIN) values (7, '1899-12-30 08:00:00', '1899-12-30 12:00:00')");

            // Reader 1 is linked to the no-control prestation 5, whose ACCES row is open on LUNDI
            // only from 08:00 to 12:00.
            Assert.Equal("lecteur:1|lun,08:00-12:00/[", DataOCSLoader.loadPrestationAccesNoControl(db, "1").ToString());

            // Stores the address and touch-panel model of reader 1. The info line joins the reader
            // id, its LECTEUR designation, the address and the model.
            DataOCSLoader.setReaderConnexionInfo(db, 1, "10.0.0.5:4000", ModeleTouchPanel.chipsee);
            string info = Assert.Single(DataOCSLoader.getTouchPanelConnectedInfos(db));
            // Only the end of the line is checked, since its start is not set by the test.
            Assert.EndsWith(" : 1 - Portail - 10.0.0.5:4000 - chipsee", info);
        }

        [Fact]
        public void ReadsThePhotoAndItsDateFromPhotosGdb()
        {
            // Photos live in their own database, reached through DataConnectionOCSAndPhoto. The
            // table is emptied first so that person 10 has exactly one photo and person 11 has
            // none.
            DataConnectionOCS photos = new DataConnectionOCSAndPhoto().getDataConnectionPhoto();
            photos.Exec("delete from PHOTO");
            // The image goes in as a binary parameter, not in the SQL text.
            FbCommand insert = new FbCommand("insert into PHOTO (INDIVIDU, PHOTO, DATE_HEURE) values (10, @photo, '2024-05-06 07:08:09')");
            insert.Parameters.Add("@photo", FbDbType.Binary).Value = new byte[] { 1, 2, 3 };
            photos.Exec(insert);

            Assert.Equal(new byte[] { 1, 2, 3 }, DataOCSLoader.GetPhoto(photos, 10));
            Assert.Equal(new DateTime(2024, 5, 6, 7, 8, 9), DataOCSLoader.havePhoto(photos, 10));
            // With no photo for person 11, GetPhoto returns null and havePhoto returns OCSCommon's
            // null date.
            Assert.Null(DataOCSLoader.GetPhoto(photos, 11));
            Assert.Equal(OCSCommon.getNullDate(), DataOCSLoader.havePhoto(photos, 11));
            // the two reads left no transaction open on the connection: only the query's own one
            DataOCSLoader.GetPhoto(photos, 10);
            DataOCSLoader.GetPhoto(photos, 11);
            Assert.Equal(1, photos.SelectInt("select count(*) from mon$transactions where mon$attachment_id = current_connection"));
        }
    }
}
