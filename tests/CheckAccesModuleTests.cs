/*
 * Runs CheckAccesModule and CheckAcces against a freshly emptied test database built by
 * Restaurant: one restaurant reader, one pupil and one tariff. Each test adds SQL rows to steer a
 * single case. Checks are driven by a badge read or a person id through the builders Badge, Person
 * and Barcode. Each test asserts on the returned code, and most also count the PASSAGE rows the
 * checks wrote. Cases cover granted passages with their balance and counters, each refusal code,
 * disposable, maintenance and forgotten badges, forcing a refusal, passages recorded after the
 * fact, photocopies and passage counters.
 */
using System;
using MIVENIX;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Sharing the "database" collection with BadgeControlTests keeps xUnit from running both
    /// classes in parallel on the one database.
    /// </summary>
    [Collection("database")]
    public class CheckAccesModuleTests
    {
        /// <summary>
        /// A site with restaurant reader 1 during a meal that lasts all day, and Marie DUPONT (id 10,
        /// badge 12345) whose regime 1 has rights and a postpaid ticket tariff on prestation 1.
        /// </summary>
        public static DataConnectionOCS Restaurant(params string[] more)
        {
            // Term 1 runs from 30 days before today to 30 days after, and the tariff is for the
            // current year, so the fixture fits whatever day the tests run.
            DateTime today = DateTime.Today;
            // ACCES row 1 ties regime 1 to prestation 1, with all-day hours in HEURE_ACCES. Row 2,
            // with REGROUPEMENT 3, is the row the refusal cases delete or narrow; deleting it
            // alone gives Mauvais_Jour.
            DataConnectionOCS db = TestDatabase.Empty(
                "insert into PARAMETRES_GENERAUX (ANNEECOURANTE, TRIMESTRECOURANT, DEBUTT1, FINT1) values (" + today.Year + ", 1, '" + today.AddDays(-30).ToString("yyyy-MM-dd") + "', '" + today.AddDays(30).ToString("yyyy-MM-dd") + "')",
                "insert into PARAM_APPLI (BADGE_TEMPO_ACTIF) values (0)",
                "insert into PARAM_BADGES (AUTORISER_SITE_0) values (1)",
                "insert into PARAM_BOURSES (FRAISPAYE) values (0)",
                "insert into TOUCHPANEL_PARAMS (DISPLAY_PHOTOS) values (0)",
                "insert into LECTEUR (ID, DESIGNATION, SERVICE) values (0, 'Defauts', 0)",
                "insert into LECTEUR (ID, DESIGNATION, SERVICE) values (1, 'Self', 1)",
                "insert into REPAS (ID, HEURE_DEBUT, HEURE_FIN) values (2, '1899-12-30 00:00:00', '1899-12-30 23:59:59')",
                "insert into DIVISION (ID, DESIGNATION) values (1, '6A')",
                "insert into REGIME (ID, NPASSAGERESTO) values (1, 0)",
                "insert into INDIVIDU (ID, BADGE, NOM, PRENOM, STATUT, REGIME, DIVISION) values (10, 12345, 'DUPONT', 'Marie', 1, 1, 1)",
                "insert into PRESTATION (ID, DESIGNATION, SERVICE) values (1, 'Repas', 1)",
                "insert into ACCES (ID, PRESTATION, REGROUPEMENT, VALEUR, LUNDI, MARDI, MERCREDI, JEUDI, VENDREDI, SAMEDI, DIMANCHE) values (1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1)",
                "insert into HEURE_ACCES (ACCES, HEURE_DEBUT, HEURE_FIN) values (1, '1899-12-30 00:00:00', '1899-12-30 23:59:59')",
                "insert into ACCES (ID, PRESTATION, REGROUPEMENT, VALEUR, LUNDI, MARDI, MERCREDI, JEUDI, VENDREDI, SAMEDI, DIMANCHE) values (2, 1, 3, 1, 1, 1, 1, 1, 1, 1, 1)",
                "insert into TARIF (ID, REGIME, PRESTATION, ANNEE, FORFAIT_TICKET, MONTANT, PREPAIEMENT) values (1, 1, 1, " + today.Year + ", 2, 3.50, 0)");
            // The extra statements run after the base rows, so they can update or delete those
            // rows as well as add new ones.
            TestDatabase.Exec(db, more);
            return db;
        }

        public static SendCheckAccesInfo Badge(string badge, int reader)
        {
            SendCheckAccesInfo input = new SendCheckAccesInfo();
            input.badge = badge;
            input.readerId = reader;
            // The read is a short number, not a full read with site and check digit; Barcode below
            // sets the flag for full reads.
            input.isFullBadgeNum = false;
            return input;
        }

        public static SendCheckAccesInfo Person(int id, int reader)
        {
            // A person check sends an empty badge and identifies the person by userId instead.
            SendCheckAccesInfo input = Badge("", reader);
            input.userId = id;
            return input;
        }

        [Fact]
        public void PersonWithRightsPassesAndThePassageIsRecorded()
        {
            // The tariff becomes prepaid, with a purse row holding 10 for service 1, sub-service
            // 2, term 1 of this year.
            DataConnectionOCS db = Restaurant("update TARIF set PREPAIEMENT = 1",
                "insert into PORTE_MONNAIE (ID, INDIVIDU, SERVICE, SOUS_SERVICE, TRIMESTRE, ANNEE, PREPAIEMENT, RESPECT_REGIME, PAYE) values (1, 10, 1, 2, 1, " + DateTime.Today.Year + ", 1, 1, 10)");
            CheckAccesModule module = new CheckAccesModule(db);

            CheckAccesInfos byBadge = module.checkAcces(Badge("12345", 1));
            CheckAccesInfos byPerson = module.checkAcces(Person(10, 1));

            Assert.Equal(codeAcces.Passage_Autorise, byBadge.codeRetour);
            Assert.Equal(codeAcces.Passage_Autorise, byPerson.codeRetour);
            Assert.Contains("DUPONT", byPerson.individu.NomPrenom);
            // Each pass debits the 3.50 meal from the same purse. That leaves 10 - 3.50 = 6.50
            // after the badge check and 6.50 - 3.50 = 3.00 after the person check.
            Assert.Equal(6.50m, byBadge.soldeService);
            Assert.Equal(3.00m, byPerson.soldeService);
            // Both passes of the day on reader 1 count: the one by badge and the one by person.
            Assert.Equal(2, byPerson.countPassageOnReader);
            Assert.Equal(2, db.SelectInt("select count(*) from PASSAGE where INDIVIDU = 10 and LECTEUR = 1 and REFUS = 0 and SERVICE = 1 and IDREPAS = 2 and MONTANT = 3.50 and PORTE_MONNAIE = 1"));
        }

        /// <summary>{jour}: today's weekday column; {autreJour}: another day of this week; {date}: today.</summary>
        static string Today(string sql)
        {
            DateTime today = DateTime.Today;
            // On a Monday the other day is Tuesday, otherwise yesterday, so it stays in the same
            // Monday-to-Sunday week as today.
            DateTime other = today.DayOfWeek == DayOfWeek.Monday ? today.AddDays(1) : today.AddDays(-1);
            // French day names give the weekday column of ACCES to edit, such as LUNDI for a
            // Monday.
            return sql.Replace("{jour}", new System.Globalization.CultureInfo("fr-FR").DateTimeFormat.GetDayName(today.DayOfWeek))
                .Replace("{autreJour}", other.ToString("yyyy-MM-dd")).Replace("{date}", today.ToString("yyyy-MM-dd"));
        }

        /// <summary>
        /// Each case adds SQL so the person is refused on reader 1 with the expected code. Rows
        /// with ID 90 are earlier passages that give Deja_Passe or Quota_Semaine something to
        /// count. Zeroing today's column gives Pas_acces, while narrowing DEBUT and FIN of row 2 to
        /// one second gives Mauvaise_Heure.
        /// </summary>
        [Theory]
        [InlineData(codeAcces.Mauvais_Jour, "delete from ACCES where ID = 2")]
        [InlineData(codeAcces.Pas_acces, "update ACCES set {jour} = 0 where ID = 2")]
        [InlineData(codeAcces.Pas_acces, "insert into ACCES (ID, PRESTATION, REGROUPEMENT, VALEUR, {jour}) values (3, 1, 2, 1, 0)")]
        [InlineData(codeAcces.Pas_acces, "update HEURE_ACCES set HEURE_DEBUT = '1899-12-30 00:00:00', HEURE_FIN = '1899-12-30 00:00:01'")]
        [InlineData(codeAcces.Mauvaise_Heure, "update ACCES set DEBUT = '1899-12-30 00:00:00', FIN = '1899-12-30 00:00:01' where ID = 2")]
        [InlineData(codeAcces.Mauvais_Lecteur, "insert into ACCES_LECTEURS (ACCES, LECTEUR) values (2, 7)")]
        [InlineData(codeAcces.Pas_acces, "insert into ACCES (ID, PRESTATION, REGROUPEMENT, VALEUR, TYPE_ACCES, {jour}) values (3, 1, 5, 10, 3, 0)")]
        [InlineData(codeAcces.CalendrierNoAcces, "insert into CALENDRIER_ACCES (INDIVIDU, JOUR, NOACCES) values (10, current_date, 1)")]
        [InlineData(codeAcces.Individu_Suspendu, "insert into SUSPENSION (ID, REGROUPEMENT, VALEUR, SERVICE) values (1, 5, 10, 1)")]
        [InlineData(codeAcces.Deja_Passe, "update REGIME set NPASSAGERESTO = 1", "insert into PASSAGE (ID, INDIVIDU, JOUR, HEURE, SERVICE, PRESTATION, IDREPAS, REFUS, FORCED, LECTEUR) values (90, 10, '{date}', '1899-12-30 00:00:00', 1, 1, 2, 0, 0, 1)")]
        [InlineData(codeAcces.Quota_Semaine, "update TARIF set NJOURS_SEMAINE = 1", "insert into PASSAGE (ID, INDIVIDU, JOUR, HEURE, SERVICE, PRESTATION, IDREPAS, REFUS, FORCED, LECTEUR) values (90, 10, '{autreJour}', '1899-12-30 12:00:00', 1, 1, 2, 0, 0, 1)")]
        [InlineData(codeAcces.Deja_Passe, "update LECTEUR set ANTI_PASS_BACK_SEC = 86400, ENTREE = 1 where ID = 1", "update REGIME set ANTI_PASS_BACK = 1", "insert into PASSAGE (ID, INDIVIDU, JOUR, HEURE, SERVICE, PRESTATION, IDREPAS, REFUS, FORCED, LECTEUR) values (90, 10, '{date}', '1899-12-30 00:00:00', 1, 1, 2, 0, 0, 1)")]
        [InlineData(codeAcces.Resa_Obligatoire, "insert into SERVICE (ID, ACTIF) values (4, 1)", "update REPAS set RESA_POSSIBLE = 1", "update TARIF set RESA_BLOQUANT = 1")]
        [InlineData(codeAcces.Droits_Epuises, "update TARIF set PREPAIEMENT = 1", "insert into PORTE_MONNAIE (ID, INDIVIDU, SERVICE, SOUS_SERVICE, TRIMESTRE, ANNEE, PREPAIEMENT, RESPECT_REGIME, PAYE) values (1, 10, 1, 2, 1, extract(year from current_date), 1, 1, 2)")]
        [InlineData(codeAcces.Droits_Epuises, "update TARIF set PREPAIEMENT = 1, FORFAIT_TICKET = 1", "insert into PARAM_BOURSES (FRAISPAYE) values (0)")]
        public void RefusalsGiveTheirCodeAndAreRecorded(codeAcces expected, params string[] sql)
        {
            // Today fills in the placeholders of every statement before Restaurant runs them.
            DataConnectionOCS db = Restaurant(Array.ConvertAll(sql, Today));

            CheckAccesInfos result = new CheckAccesModule(db).checkAcces(Person(10, 1));

            Assert.Equal(expected, result.codeRetour);
            // Whatever the code, each of these refusals must leave forcing allowed.
            Assert.True(result.forceAccessAllowed);
            // The refusal is stored as a PASSAGE whose REFUS holds the code's number. The ID <> 90
            // filter leaves out the earlier passage a case inserted.
            Assert.Equal(1, db.SelectInt("select count(*) from PASSAGE where INDIVIDU = 10 and ID <> 90 and REFUS = " + (int)expected));
        }

        /// <summary>The full barcode of a number on site 0.</summary>
        static SendCheckAccesInfo Barcode(int num)
        {
            // Site 00000 is followed by the six-digit number, and AddModuloDMI appends the check
            // digit. For 900007 that makes "00000900007" plus its digit.
            SendCheckAccesInfo input = Badge(MIVENIX.Badge.AddModuloDMI("00000" + num.ToString("000000")), 1);
            input.isFullBadgeNum = true;
            return input;
        }

        [Fact]
        public void PersonalRightWithHoursLetsThroughWithoutRegimeRight()
        {
            // Row 2 becomes a right of INDIVIDU 10 alone (REGROUPEMENT 5, VALEUR 10) with
            // TYPE_ACCES 2 and hours spanning almost the whole day, and the person must pass.
            DataConnectionOCS db = Restaurant(Today("update ACCES set REGROUPEMENT = 5, VALEUR = 10, TYPE_ACCES = 2, DEBUT = '1899-12-30 00:00:01', FIN = '1899-12-30 23:59:59' where ID = 2"));

            Assert.Equal(codeAcces.Passage_Autorise, new CheckAccesModule(db).checkAcces(Person(10, 1)).codeRetour);
        }

        [Fact]
        public void DisposableForcingAndMaintenanceBadges()
        {
            // Disposable badge 7 is made active, and BADGE_JETABLE prices numbers 1 to 99 at 4.
            // Row 2 is deleted, so the person is refused with Mauvais_Jour when checked alone.
            DataConnectionOCS db = Restaurant("insert into SITES (ID) values (1)", "delete from ACCES where ID = 2",
                "insert into BADGE_JETABLE_GESTION (BADGE, ACTIF) values (7, 1)", "insert into BADGE_JETABLE (DEBUT, FIN, MONTANT) values (1, 99, 4)");
            CheckAccesModule module = new CheckAccesModule(db);

            // Barcode 900007 stands for disposable badge 7, as the PASSAGE count below shows. It
            // passes once, then is refused with Badge_Usage.
            Assert.Equal(codeAcces.Passage_Autorise, module.checkAcces(Barcode(900007)).codeRetour);
            Assert.Equal(codeAcces.Badge_Usage, module.checkAcces(Barcode(900007)).codeRetour);
            // Barcode 999900 passes with no person attached.
            Assert.Equal(codeAcces.Passage_Autorise, module.checkAcces(Barcode(999900)).codeRetour);
            Assert.Equal(codeAcces.Mauvais_Jour, module.checkAcces(Person(10, 1)).codeRetour);
            // Barcode 999903 turns access control off and then back on. While it is off, the
            // person refused just before passes.
            Assert.Equal("Contrôle accès désactivé", module.checkAcces(Barcode(999903)).message);
            Assert.Equal(codeAcces.Passage_Autorise, module.checkAcces(Person(10, 1)).codeRetour);
            Assert.Equal("Contrôle accès activé", module.checkAcces(Barcode(999903)).message);
            Assert.Equal(codeAcces.Mauvais_Jour, module.checkAcces(Person(10, 1)).codeRetour);

            // Only the first use of badge 7 marks it as used, and only that passage is stored, at
            // its price of 4.
            Assert.Equal(1, db.SelectInt("select count(*) from BADGE_JETABLE_GESTION where DATE_UTILISATION is not null and SERVICES = 1"));
            Assert.Equal(1, db.SelectInt("select count(*) from PASSAGE where BADGE = 7 and TYPEBADGE = 1 and MONTANT = 4 and REFUS = 0"));
            Assert.Equal(1, db.SelectInt("select count(*) from PASSAGE where INDIVIDU is null and TYPEBADGE = 2 and FCT_BADGE = 2 and REFUS = 0"));
        }

        [Fact]
        public void PassageDoneIsRecordedWithTheChecksOff()
        {
            DataConnectionOCS db = Restaurant("delete from ACCES where ID = 2");
            // The passage is dated five minutes ago, within the all-day meal and access hours.
            PassageInfos done = new PassageInfos { userID = 10, readerID = 1, jourHeure = DateTime.Now.AddMinutes(-5) };

            // A passage already made is saved as granted, although with row 2 deleted a live check
            // would give Mauvais_Jour.
            Assert.Equal(codeAcces.Passage_Autorise, new CheckAccesModule(db).savePassageDone(done, false));
            Assert.Equal(1, db.SelectInt("select count(*) from PASSAGE where INDIVIDU = 10 and REFUS = 0 and LECTEUR = 1"));
        }

        [Fact]
        public void PassageDoneOutsideThePrestationsHoursIsRecordedWithoutATariff()
        {
            DataConnectionOCS db = Restaurant("update HEURE_ACCES set HEURE_DEBUT = '1899-12-30 11:00:00', HEURE_FIN = '1899-12-30 14:00:00'");
            // The passage is dated yesterday at 16:00, after the 11:00 to 14:00 access hours. No
            // prestation fits, yet the passage is still saved, with PRESTATION null.
            PassageInfos done = new PassageInfos { userID = 10, readerID = 1, jourHeure = DateTime.Today.AddDays(-1).AddHours(16) };

            Assert.Equal(codeAcces.Passage_Autorise, new CheckAccesModule(db).savePassageDone(done, false));
            Assert.Equal(1, db.SelectInt("select count(*) from PASSAGE where INDIVIDU = 10 and REFUS = 0 and LECTEUR = 1 and PRESTATION is null"));
        }

        [Fact]
        public void RefusedPassageIsForcedOnItsReader()
        {
            DataConnectionOCS db = Restaurant("delete from ACCES where ID = 2");
            CheckAccesModule module = new CheckAccesModule(db);
            // Before any refusal there is nothing to force, so Pas_De_Passage comes back.
            Assert.Equal(codeAcces.Pas_De_Passage, module.forcerRefus(0, 1).codeRetour);
            Assert.Equal(codeAcces.Mauvais_Jour, module.checkAcces(Badge("12345", 1)).codeRetour);

            CheckAccesInfos forced = module.forcerRefus(0, 1);

            Assert.Equal(codeAcces.Passage_Autorise, forced.codeRetour);
            // A refusal can be forced once; a second call finds nothing left to force.
            Assert.Equal(codeAcces.Pas_De_Passage, module.forcerRefus(0, 1).codeRetour);
            // A new refusal is then forced by reading the standard forcing badge in full. This
            // leaves two forced passages, each linked to its refused passage and back.
            module.checkAcces(Badge("12345", 1));
            SendCheckAccesInfo forcingBadge = Badge(MIVENIX.Badge.BADGE_forcerRefus_std, 1);
            forcingBadge.isFullBadgeNum = true;
            Assert.Equal(codeAcces.Passage_Autorise, module.checkAcces(forcingBadge).codeRetour);
            Assert.Equal(2, db.SelectInt("select count(*) from PASSAGE f join PASSAGE r on r.ID = f.PASSAGE and r.PASSAGE = f.ID" +
                " where f.FORCED = 1 and f.INDIVIDU = 10 and r.REFUS = " + (int)codeAcces.Mauvais_Jour));
        }

        [Fact]
        public void ForcingBadgeWithNothingToForceLeavesNoTransactionOpen()
        {
            // A reservation passage exists (service 4, meal date tomorrow) but no refused one, so
            // the forcing badge has nothing to force.
            DataConnectionOCS db = Restaurant("insert into PASSAGE (ID, INDIVIDU, JOUR, SERVICE, PRESTATION, REFUS, MONTANT, DATE_REPAS_RESA) values (1, 10, current_date, 4, 1, 0, 3.50, current_date + 1)");
            CheckAccesModule module = new CheckAccesModule(db);
            SendCheckAccesInfo forcingBadge = Badge(MIVENIX.Badge.BADGE_forcerRefus_std, 1);
            forcingBadge.isFullBadgeNum = true;

            Assert.Equal(codeAcces.Pas_De_Passage, module.checkAcces(forcingBadge).codeRetour);
            Assert.True(module.deleteReservation(1));
            // A separate connection must count no PASSAGE row while db has not yet committed.
            int seenByAnotherConnection = new DataConnectionOCS().SelectInt("select count(*) from PASSAGE");
            db.Commit();
            Assert.Equal(0, seenByAnotherConnection);
        }

        [Fact]
        public void AForcedRefusalHoldsForItsOwnPassageOnly()
        {
            DataConnectionOCS db = Restaurant("delete from ACCES where ID = 2");
            // CheckAcces is driven directly with a refused read, the forcing badge, and the same
            // refused read again, each followed by CreatePassage.
            CheckAcces check = new CheckAcces(db);
            foreach (string badge in new[] { "12345", MIVENIX.Badge.BADGE_forcerRefus_std, "12345" })
            {
                // The third argument is true only for the forcing badge.
                check.CheckBadge(badge, 1, badge != "12345");
                check.CreatePassage();
            }

            // The last read is refused again with a new passage that is neither forced nor linked.
            // Only the earlier refusal is paired with a forced passage.
            Assert.Equal(codeAcces.Mauvais_Jour, check.codeRetour);
            Assert.Equal(1, db.SelectInt("select count(*) from PASSAGE where ID = (select max(ID) from PASSAGE) and FORCED = 0 and PASSAGE is null and REFUS = " + (int)codeAcces.Mauvais_Jour));
            Assert.Equal(1, db.SelectInt("select count(*) from PASSAGE f join PASSAGE r on r.ID = f.PASSAGE and r.PASSAGE = f.ID where f.FORCED = 1"));
        }

        [Fact]
        public void ForgottenBadgeByPasswordAndByTicket()
        {
            // A printed ticket: Cryptage.Decrypte gives "778422202313", the "77" of a forgotten-badge ticket.
            string ticket = "160000164465";
            // The person gets password 'secret' and may use a forgotten badge once. Ticket row 1
            // is a printed forgotten-badge ticket for the same person.
            DataConnectionOCS db = Restaurant("update INDIVIDU set BADGE_OUBLI_PASS = 'secret', BADGE_OUBLI_N_MAX = 1",
                "insert into BADGE_OUBLI_PASSAGE (NUM, BADGE, INDIVIDU) values (1, '" + ticket + "', 10)");
            CheckAccesModule module = new CheckAccesModule(db);
            SendCheckAccesInfo oubli = Badge("12345", 1);
            oubli.badgeOubliPass = "wrong";
            // A wrong password gives PasseNonValide. The right one passes once, and a second use
            // goes past the single allowed use and gives NBadgeOubli.
            Assert.Equal(codeAcces.PasseNonValide, module.checkAcces(oubli).codeRetour);
            oubli.badgeOubliPass = "secret";
            Assert.Equal(codeAcces.Passage_Autorise, module.checkAcces(oubli).codeRetour);
            Assert.Equal(codeAcces.NBadgeOubli, module.checkAcces(oubli).codeRetour);

            SendCheckAccesInfo printed = Badge(ticket, 1);
            printed.isFullBadgeNum = true;
            // The printed ticket, read in full, passes once and is then refused as already used.
            Assert.Equal(codeAcces.Passage_Autorise, module.checkAcces(printed).codeRetour);
            Assert.Equal(codeAcces.Badge_Usage, module.checkAcces(printed).codeRetour);

            // The person's forgotten-badge count is 1, and only one of the two granted passages
            // carries BADGE_OUBLI. The ticket is stamped with the time it was used.
            Assert.Equal(1, db.SelectInt("select NPASSAGE from BADGE_OUBLI_INDIVIDU where INDIVIDU = 10"));
            Assert.Equal(2, db.SelectInt("select count(*) from PASSAGE where INDIVIDU = 10 and REFUS = 0"));
            Assert.Equal(1, db.SelectInt("select count(*) from PASSAGE where INDIVIDU = 10 and BADGE_OUBLI = 1"));
            Assert.Equal(1, db.SelectInt("select count(*) from BADGE_OUBLI_PASSAGE where JOURHEURE_PASSAGE is not null"));
        }

        [Fact]
        public void PhotocopiesAreCheckedAndDebited()
        {
            // Reader 3 serves photocopies (service 7): prestation 2 costs 0.10 a copy with 2 free
            // copies, it is prepaid, and purse 5 holds 0.50.
            DataConnectionOCS db = Restaurant("insert into LECTEUR (ID, DESIGNATION, SERVICE) values (3, 'Copieur', 7)",
                "insert into PRESTATION (ID, DESIGNATION, SERVICE) values (2, 'Copies', 7)",
                "insert into ACCES (ID, PRESTATION, REGROUPEMENT, VALEUR, LUNDI, MARDI, MERCREDI, JEUDI, VENDREDI, SAMEDI, DIMANCHE) values (3, 2, 1, 2, 1, 1, 1, 1, 1, 1, 1)",
                "insert into HEURE_ACCES (ACCES, HEURE_DEBUT, HEURE_FIN) values (3, '1899-12-30 00:00:00', '1899-12-30 23:59:59')",
                "insert into ACCES (ID, PRESTATION, REGROUPEMENT, VALEUR, LUNDI, MARDI, MERCREDI, JEUDI, VENDREDI, SAMEDI, DIMANCHE) values (4, 2, 3, 1, 1, 1, 1, 1, 1, 1, 1)",
                "insert into TARIF (ID, REGIME, PRESTATION, ANNEE, MONTANT, NB_GRATUIT, PREPAIEMENT) values (2, 1, 2, extract(year from current_date), 0.10, 2, 1)",
                "insert into PORTE_MONNAIE (ID, INDIVIDU, SERVICE, ANNEE, RESPECT_REGIME, SOLDECLOTURER) values (5, 10, 7, extract(year from current_date), 1, 0.50)");
            CheckAccesModule module = new CheckAccesModule(db);
            SendCheckAccesInfo copies = Person(10, 3);
            copies.NPhotos = 4;

            // Four copies give 2 free and 2 paid at 0.20, leaving 0.30. Four more are refused,
            // since 0.40 exceeds 0.30. Three copies at 0.30 then pass, all paid.
            Assert.Equal(codeAcces.Passage_Autorise, module.checkAcces(copies).codeRetour);
            Assert.Equal(codeAcces.Droits_Epuises, module.checkAcces(copies).codeRetour);
            copies.NPhotos = 3;
            Assert.Equal(codeAcces.Passage_Autorise, module.checkAcces(copies).codeRetour);

            Assert.Equal(2, db.SelectInt("select count(*) from PASSAGE where SERVICE = 7 and REFUS = 0 and PORTE_MONNAIE = 5"));
            Assert.Equal(1, db.SelectInt("select count(*) from PASSAGE_PHOTOCOPIE where NB_GRATUIT = 2 and NB_PAYANT = 2 and MONTANT = 0.2"));
            Assert.Equal(1, db.SelectInt("select count(*) from PASSAGE_PHOTOCOPIE where NB_GRATUIT = 0 and NB_PAYANT = 3 and MONTANT between 0.29 and 0.31"));
        }

        [Fact]
        public void PassagesAreCountedPerReaderAndPerService()
        {
            // A second restaurant reader is added on the same service 1.
            DataConnectionOCS db = Restaurant("insert into LECTEUR (ID, DESIGNATION, SERVICE) values (2, 'Self 2', 1)");
            CheckAccesModule module = new CheckAccesModule(db);
            module.checkAcces(Person(10, 1));
            module.checkAcces(Person(10, 2));
            module.checkAcces(Person(10, 2));

            // After one pass on reader 1 and two on reader 2, reader 2 counts 2 and service 1
            // counts 3. After initPassageCompteur for reader 1, reader 1 must show 1 on the reader
            // and 1 on the service.
            CountPassage all = module.getCountPassage(2);
            module.initPassageCompteur(new System.Collections.Generic.List<int> { 1 });
            CountPassage reader1 = module.getCountPassage(1);

            Assert.Equal(new[] { 2, 3, 1, 1 }, new[] { all.countPassageOnReader, all.countPassageOnService, reader1.countPassageOnReader, reader1.countPassageOnService });
        }

        [Fact]
        public void UnknownBadgeIsRefusedWithItsCode()
        {
            DataConnectionOCS db = Restaurant();

            // The read 54321 matches no INDIVIDU badge; the fixture's only badge is 12345.
            CheckAccesInfos result = new CheckAccesModule(db).checkAcces(Badge("54321", 1));

            Assert.Equal(codeAcces.Badge_Inconnu, result.codeRetour);
        }
    }
}
