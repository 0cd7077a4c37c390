using System;
using MIVENIX;
using Xunit;

namespace Tests
{
    [Collection("database")]
    public class CheckAccesModuleTests
    {
        /// <summary>
        /// A site with restaurant reader 1 during a meal that lasts all day, and Marie DUPONT (id 10,
        /// badge 12345) whose regime 1 has rights and a postpaid ticket tariff on prestation 1.
        /// </summary>
        public static DataConnectionOCS Restaurant(params string[] more)
        {
            DateTime today = DateTime.Today;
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
            TestDatabase.Exec(db, more);
            return db;
        }

        public static SendCheckAccesInfo Badge(string badge, int reader)
        {
            SendCheckAccesInfo input = new SendCheckAccesInfo();
            input.badge = badge;
            input.readerId = reader;
            input.isFullBadgeNum = false;
            return input;
        }

        [Fact]
        public void PersonWithRightsPassesAndThePassageIsRecorded()
        {
            DataConnectionOCS db = Restaurant();
            CheckAccesModule module = new CheckAccesModule(db);

            CheckAccesInfos result = module.checkAcces(Badge("12345", 1));

            Assert.Equal(codeAcces.Passage_Autorise, result.codeRetour);
            Assert.Contains("DUPONT", result.individu.NomPrenom);
            Assert.Equal(1, db.SelectInt("select count(*) from PASSAGE where INDIVIDU = 10 and LECTEUR = 1 and REFUS = 0 and SERVICE = 1 and IDREPAS = 2"));
        }

        [Fact]
        public void UnknownBadgeIsRefusedWithItsCode()
        {
            DataConnectionOCS db = Restaurant();

            CheckAccesInfos result = new CheckAccesModule(db).checkAcces(Badge("54321", 1));

            Assert.Equal(codeAcces.Badge_Inconnu, result.codeRetour);
        }
    }
}
