/*
 * Checks balances, grants and family-quotient prices in the restaurant access check against the
 * test database. Each test starts from CheckAccesModuleTests.Restaurant, with extra statements run
 * after it. Rows are written for the current year, and Year - 1 is used for rows that must not
 * count, so the data fits whatever year the tests run in. Tests build a CheckAccesModule before
 * using PorteMonnaiesIndiv or QuotientFamilial. They build it again after changing
 * PARAMETRES_GENERAUX, so the changed settings are read.
 */
using System;
using System.Linq;
using MIVENIX;
using Xunit;

namespace Tests
{
    [Collection("database")]
    public class WalletTests
    {
        /// <summary>
        /// Read once per test process; every wallet and band row inserted below uses it.
        /// </summary>
        static readonly int Year = DateTime.Today.Year;

        /// <summary>
        /// A wallet for service 1, term 1 of this year, with prepayment and regime flags set. For
        /// example, Wallet(100, 10, 2, 20, 7) is person 10's sub-service 2 wallet, paid 20 and
        /// consumed 7.
        /// </summary>
        static string Wallet(int id, int individu, int sousService, decimal paye, decimal consomme)
        {
            return "insert into PORTE_MONNAIE (ID, INDIVIDU, SERVICE, SOUS_SERVICE, TRIMESTRE, ANNEE, PREPAIEMENT, RESPECT_REGIME, PAYE, CONSOMME) values (" +
                id + ", " + individu + ", 1, " + sousService + ", 1, " + Year + ", 1, 1, " + paye + ", " + consomme + ")";
        }

        [Fact]
        public void BalanceShowsTheTicketWalletOfTheTermWithItsMealCredit()
        {
            // The second wallet is term 3 of last year, paid 50. The expected balances below leave
            // it out.
            DataConnectionOCS db = CheckAccesModuleTests.Restaurant("update TARIF set PREPAIEMENT = 1", Wallet(100, 10, 2, 20, 7),
                "insert into PORTE_MONNAIE (ID, INDIVIDU, SERVICE, SOUS_SERVICE, TRIMESTRE, ANNEE, PAYE) values (101, 10, 1, 2, 3, " + (Year - 1) + ", 50)");

            IndivInfoSolde solde = new CheckAccesModule(db).getIndivInfoSolde(CheckAccesModuleTests.Badge("12345", 1));

            Assert.Equal(codeAcces.Passage_Autorise, solde.codeRetour);
            Assert.False(solde.isForfait);
            SoldeService ticket = solde.soldeService(Service.C_Restauration, 2);
            // 20 paid minus 7 consumed gives 13.
            Assert.Equal(13m, ticket.solde);
            Assert.Equal(3, ticket.creditPassage);
            // No sub-service 1 wallet was inserted, so its balance is 0. The count below then
            // expects exactly one such row for term 1 of this year after the call.
            Assert.Equal(0m, solde.soldeService(Service.C_Restauration, 1).solde);
            Assert.Equal(1, db.SelectInt("select count(*) from PORTE_MONNAIE where INDIVIDU = 10 and SERVICE = 1 and SOUS_SERVICE = 1 and TRIMESTRE = 1 and ANNEE = " + Year));
        }

        /// <summary>
        /// Paul owes 20 on his 120 forfait (paid 100). Deducted: a grant of 30, a principle discount
        /// of 10 % on 120 - 30, a quotient grant of 50 % and a reduction of 10 % on 120 - 39, and an aid of 5.
        /// </summary>
        [Fact]
        public void GrantsAidsAndDiscountsPayTheForfaitDebtThenGoToTheTicketWallet()
        {
            DataConnectionOCS db = CheckAccesModuleTests.Restaurant(
                "update PARAM_BOURSES set USE_QUOTIENT_BOURSE = 1, USE_REDUCTION = 1",
                "update PRESTATION set REMISE_PRINCIPE = 1",
                "insert into REGIME (ID, NPASSAGERESTO) values (2, 0)",
                "insert into TARIF (ID, REGIME, PRESTATION, ANNEE, FORFAIT_TICKET, MONTANT, PREPAIEMENT) values (2, 2, 1, " + Year + ", 1, 120, 1)",
                "insert into INDIVIDU (ID, BADGE, NOM, PRENOM, STATUT, REGIME, DIVISION) values (11, 12346, 'MARTIN', 'Paul', 1, 2, 1)",
                Wallet(100, 11, 1, 100, 0), Wallet(101, 11, 2, 10, 0),
                "insert into BOURSES_DEF (ID, DESIGNATION, REDUCTION, PAYE) values (1, 'Nationale', 0, 0)",
                "insert into BOURSES_DEF (ID, DESIGNATION, REDUCTION, PAYE) values (20, 'Fratrie', 10, 0)",
                "insert into BOURSES (BOURSE, INDIVIDU, TRAITER, MONTANT, ACTIF) values (1, 11, 0, 30, 1)",
                "insert into BOURSE_INDIV (ID, INDIVIDU, PAYE_EXCEDANT, REMISE_PRINCIPE, QUOTIENT1, REDUCTION_BOURSES_DEF) values (1, 11, 0, 10, 50, 20)",
                "insert into AIDES (ID, POURCENT) values (1, 0)",
                "insert into AIDE_INDIV (ID, AIDE, INDIVIDU, TRIMESTRE, ANNEE, MONTANT) values (1, 1, 11, 1, " + Year + ", 5)");

            IndivInfoSolde solde = new CheckAccesModule(db).getIndivInfoSolde(CheckAccesModuleTests.Badge("12346", 1));

            Assert.True(solde.isForfait);
            // The deductions total 30 + 9 (10 % of 90) + 40.5 (50 % of 81) + 8.1 (10 % of 81) + 5
            // = 92.60. That covers the 20 still owed, so the forfait owes 0.
            Assert.Equal(0m, solde.soldeService(Service.C_Restauration, 1).solde);
            // What is left after the debt, 92.60 - 20 = 72.60, is added to the 10 already paid
            // into the ticket wallet, giving 82.60.
            Assert.Equal(82.60m, solde.soldeService(Service.C_Restauration, 2).solde);
        }

        [Fact]
        public void AClosedForfaitOwesItsClosingAmountAndATicketAmountIsItsMealPrice()
        {
            // The closed forfait should give 100 - 60 = 40 from MontantCloture, with its montant
            // of 90 playing no part. The ticket gives 10 paid and floor(10 / 3.25) = 3 meals.
            PorteMonnaieForfait closed = new PorteMonnaieForfait { Payed = 100, MontantCloture = 60, IsCurrentPorteMonnaie = false };
            closed.montant = 90;
            PorteMonnaieTicket ticket = new PorteMonnaieTicket { Payed = 10 };
            ticket.montant = 3.25m;

            Assert.Equal(new object[] { 40m, 10m, 3 }, new object[] { closed.getSolde(), ticket.getSolde(), ticket.GetCreditRepas() });
        }

        /// <summary>Marie has a grant of 30 to deduct, paid out beyond her debts; her wallets owe nothing.</summary>
        [Fact]
        public void EachCalculationStartsAfreshAndNoReceiptProratesToZero()
        {
            DataConnectionOCS db = CheckAccesModuleTests.Restaurant(
                "insert into BOURSES_DEF (ID, DESIGNATION, REDUCTION, PAYE) values (1, 'Nationale', 0, 0)",
                "insert into BOURSES (BOURSE, INDIVIDU, TRAITER, MONTANT, ACTIF) values (1, 10, 0, 30, 1)",
                "insert into BOURSE_INDIV (ID, INDIVIDU, PAYE_EXCEDANT, REMISE_PRINCIPE) values (1, 10, 1, 0)");
            new CheckAccesModule(db);
            PorteMonnaiesIndiv wallets = new PorteMonnaiesIndiv(db);
            Tarif prepaid = new Tarif { paiementType = Tarif.PaiementType.prepaiement };

            // A prepaid tariff gives the full 30 grant as payable excess, since PAYE_EXCEDANT is
            // 1.
            wallets.CalculSolde(10, prepaid);
            Assert.Equal(30m, wallets.ExcedentBoursePayable);
            wallets.CalculSolde(10, new Tarif { paiementType = Tarif.PaiementType.postpaiement });
            // A postpaid tariff sets the flag and clears the excess. The prepaid call after it
            // must reset both, so no value carries from one call to the next.
            Assert.Equal(new object[] { true, 0m }, new object[] { wallets.nocheckFinanceDoneSuitePostpaiement, wallets.ExcedentBoursePayable });
            wallets.CalculSolde(10, prepaid);
            Assert.Equal(new object[] { false, 30m }, new object[] { wallets.nocheckFinanceDoneSuitePostpaiement, wallets.ExcedentBoursePayable });

            // No receipt rows were inserted, so prorating over 200 days comes to 0.
            Assert.Equal(0m, wallets.calculRO_FromNJoursEncaissements(wallets.PMForfait.IDPorteMonnaie, 200));
        }

        /// <summary>
        /// Band 0 is the base tariff. The update to band 2 runs before Paul's insert, so only Marie
        /// (10) has band 2 and Paul (11) has none.
        /// </summary>
        static string[] Bands(params string[] more)
        {
            string[] bands = {
                "update TARIF set USE_QUOTIENT_FAMILIAL = 1",
                "update INDIVIDU set QUOTIENT_FAMILIAL = 2",
                "insert into INDIVIDU (ID, BADGE, NOM, PRENOM, STATUT, REGIME, DIVISION) values (11, 12346, 'MARTIN', 'Paul', 1, 1, 1)",
                "insert into QUOTIENT_FAMILIAL (ID, ANNEE, MONTANT, MONTANT_TICKET) values (0, " + Year + ", 3.00, 3.50)",
                "insert into QUOTIENT_FAMILIAL (ID, ANNEE, MONTANT, MONTANT_TICKET) values (1, " + Year + ", 1.00, 1.20)",
                "insert into QUOTIENT_FAMILIAL (ID, ANNEE, MONTANT, MONTANT_TICKET) values (2, " + Year + ", 2.00, 2.40)",
                "insert into QUOTIENT_FAMILIAL (ID, ANNEE, MONTANT, MONTANT_TICKET) values (10, " + Year + ", 4.00, 4.20)" };
            // The extra statements go after the band rows, so they run last and can change them.
            string[] all = new string[bands.Length + more.Length];
            bands.CopyTo(all, 0);
            more.CopyTo(all, bands.Length);
            return all;
        }

        /// <summary>
        /// Each call gives a fresh QuotientFamilial, loaded for one person.
        /// </summary>
        static QuotientFamilial Loaded(DataConnectionOCS db, int individu)
        {
            QuotientFamilial qf = new QuotientFamilial(db);
            qf.loadIndividu(individu);
            return qf;
        }

        [Fact]
        public void FamilyQuotientGivesTheBandPricesAndTheBaseTariff()
        {
            DataConnectionOCS db = CheckAccesModuleTests.Restaurant(Bands());
            new CheckAccesModule(db);
            db.Exec("update PARAMETRES_GENERAUX set USE_QUOTIENT_FAMILIAL = 1");
            new CheckAccesModule(db); // the changed settings are read again

            QuotientFamilial marie = Loaded(db, 10), paul = Loaded(db, 11);

            // Marie's meal prices come from band 2, and her base prices come from band 0.
            Assert.Equal(new object[] { 2, 2.40m, 2.00m, 3.50m, 3.00m },
                new object[] { marie.QFIndiv, marie.montantRepasTicket, marie.montantRepasForfait, marie.montantBaseTicket, marie.montantBaseForfait });
            // no band: the default band 10, above the base tariff, is its own base
            Assert.Equal(new object[] { 10, 4.20m, 4.20m }, new object[] { paul.QFIndiv, paul.montantRepasTicket, paul.montantBaseTicket });
        }

        /// <summary>Band 1 of last year is stored before this year's.</summary>
        [Fact]
        public void TheBandAndItsPricesAreThePersonsOwnForThisYear()
        {
            // Last year's band 1 has different prices, 0.90 and 1.10, so picking it would show in
            // the values asserted below.
            string lastYear = "insert into QUOTIENT_FAMILIAL (ID, ANNEE, MONTANT, MONTANT_TICKET) values (1, " + (Year - 1) + ", 0.90, 1.10)";
            DataConnectionOCS db = CheckAccesModuleTests.Restaurant(new[] { lastYear }.Concat(Bands("update PARAMETRES_GENERAUX set USE_QUOTIENT_FAMILIAL = 1")).ToArray());
            new CheckAccesModule(db);
            QuotientFamilial qf = Loaded(db, 10);
            qf.loadIndividu(11); // Paul has no band: the default band, not Marie's 2

            Assert.Equal(new object[] { 10, 4.20m }, new object[] { qf.QFIndiv, qf.montantRepasTicket });
            // With QUOTIENT_FAMILIAL_DATE set and a per-person row giving Marie band 1, rebuilding
            // the module should give her this year's 1.20 and 1.00, not last year's.
            TestDatabase.Exec(db, "update PARAMETRES_GENERAUX set QUOTIENT_FAMILIAL_DATE = 1", "insert into QUOTIENT_FAMILIAL_INDIVIDU (INDIVIDU, QUOTIENT) values (10, 1)");
            new CheckAccesModule(db);
            QuotientFamilial marie = Loaded(db, 10);
            Assert.Equal(new object[] { 1, 1.20m, 1.00m }, new object[] { marie.QFIndiv, marie.montantRepasTicket, marie.montantRepasForfait });
        }

        [Fact]
        public void OgilModeCorrectsTheBandAndGivesTheAidOfTheTermPassages()
        {
            // Marie's per-person band 1 disagrees with the band 2 stored on INDIVIDU by Bands. She
            // has two passages today at 3.50 in band 1, the second with REFUS 13.
            DataConnectionOCS db = CheckAccesModuleTests.Restaurant(Bands(
                "update PARAMETRES_GENERAUX set USE_QUOTIENT_FAMILIAL_OGIL = 1",
                "update REGIME set REGIME_OGIL = 'DP'",
                "insert into QUOTIENT_FAMILIAL_INDIVIDU (INDIVIDU, QUOTIENT) values (10, 1)",
                "insert into PASSAGE (ID, INDIVIDU, JOUR, SERVICE, REFUS, MONTANT, QUOTIENT_FAMILIAL) values (1, 10, current_date, 1, 0, 3.50, 1)",
                "insert into PASSAGE (ID, INDIVIDU, JOUR, SERVICE, REFUS, MONTANT, QUOTIENT_FAMILIAL) values (2, 10, current_date, 1, 13, 3.50, 1)"));
            new CheckAccesModule(db);

            QuotientFamilial marie = Loaded(db, 10);

            // An aid of 2.30 equals 3.50 - 1.20 for a single passage, so only one of the two
            // passages counts.
            Assert.Equal(new object[] { 1, 1.20m, "DP", 2.30m }, new object[] { marie.QFIndiv, marie.montantRepasTicket, marie.regimeOGIL, marie.CalculAidesTicket() });
            // Loading under OGIL rewrites the stored band to 1 and logs the wrong band 2 against
            // the right band 1.
            Assert.Equal(1, db.SelectInt("select QUOTIENT_FAMILIAL from INDIVIDU where ID = 10"));
            Assert.Equal(1, db.SelectInt("select count(*) from OGIL_ERREUR_QF where INDIVIDU = 10 and QFPASBON = 2 and QFBON = 1"));
        }
    }
}
