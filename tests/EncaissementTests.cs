/*
 * Tests payments at the restaurant. It covers pre-payments saved by CheckAccesModule, the passages
 * they grant a person blocked for lack of money, and how EncaissementModule chooses the account
 * for a payment. TicketPayment builds the same restaurant payment for person 10, with only the
 * amount changing. Each test starts from the Restaurant fixture of CheckAccesModuleTests and adds
 * rows, settings or schema changes by SQL.
 */
using System.Data;
using System.Linq;
using MIVENIX;
using Xunit;

namespace Tests
{
    [Collection("database")]
    public class EncaissementTests
    {
        /// <summary>
        /// Person 10, service C_Restauration and sous-service 2; the saved row is checked against
        /// these values.
        /// </summary>
        static Encaissement TicketPayment(decimal montant)
        {
            Encaissement payment = new Encaissement();
            payment.individu = 10;
            payment.montant = montant;
            payment.service = Service.C_Restauration;
            payment.sous_service = 2;
            return payment;
        }

        [Fact]
        public void PrePaymentIsSavedAndCountedUntilProcessed()
        {
            DataConnectionOCS db = CheckAccesModuleTests.Restaurant(
                "insert into PRE_ENCAISSEMENT (ID, INDIVIDU, MONTANT, DATE_TRAITEMENT) values (100, 10, 5, current_timestamp)");
            CheckAccesModule module = new CheckAccesModule(db);

            Assert.True(module.savePreEncaissement(TicketPayment(12.50m)));

            // ID <> 100 keeps only the new row, and Single also checks that exactly one row was
            // added.
            DataRow saved = db.Select("select INDIVIDU, MONTANT, SERVICE, SOUS_SERVICE, DATE_PRE from PRE_ENCAISSEMENT where ID <> 100").Rows.Cast<DataRow>().Single();
            // C_Restauration is stored as service 1, and the amount keeps its two decimals.
            Assert.Equal(new object[] { 10, 12.50m, 1, 2 }, saved.ItemArray.Take(4).ToArray());
            Assert.NotEqual(System.DBNull.Value, saved["DATE_PRE"]);
            // Row 100 already has a DATE_TRAITEMENT, so only the new row counts as pending: 1.
            Assert.Equal(1, module.getNPreEncaissement());
        }

        [Fact]
        public void PersonBlockedForMoneyPassesWhileHerPrePaymentHasPassagesLeft()
        {
            DataConnectionOCS db = CheckAccesModuleTests.Restaurant("update TARIF set PREPAIEMENT = 1");
            // With prepayment required and nothing paid, the badge is refused with Droits_Epuises.
            Assert.Equal(codeAcces.Droits_Epuises, new CheckAccesModule(db).checkAcces(CheckAccesModuleTests.Badge("12345", 1)).codeRetour);
            // With N_PRE_ENCAISSEMENT at 2, one pre-payment lets her pass twice.
            db.Exec("update REGIME set N_PRE_ENCAISSEMENT = 2");
            CheckAccesModule module = new CheckAccesModule(db); // the changed settings are read again
            module.savePreEncaissement(TicketPayment(10));

            codeAcces[] codes = Enumerable.Range(0, 3).Select(i => module.checkAcces(CheckAccesModuleTests.Badge("12345", 1)).codeRetour).ToArray();

            // She passes twice, and the third badge is refused again once the pre-payment has no
            // passages left.
            Assert.Equal(new[] { codeAcces.Passage_Autorise, codeAcces.Passage_Autorise, codeAcces.Droits_Epuises }, codes);
            // NPASSAGE holds the two passages used on the single pre-payment row.
            Assert.Equal(2, db.SelectInt("select NPASSAGE from PRE_ENCAISSEMENT"));
        }

        /// <summary>Marie (statut 1) is at school 1; the current term has TRIMESTRE_COMPTE 0, an earlier year 3.</summary>
        [Fact]
        public void PaymentGoesToTheMostSpecificAccount()
        {
            // Accounts narrow step by step. Account 1 gives only the service, 2 adds sous-service
            // and school, and 3 and 4 add statut and term. Account 3 differs from 4 only by school
            // 2, so the person at school 1 gets 4.
            DataConnectionOCS db = CheckAccesModuleTests.Restaurant(
                "update INDIVIDU set ETABLISSEMENT = 1",
                "insert into COMPTE (ID, SERVICE) values (1, 1)",
                "insert into COMPTE (ID, SERVICE, SOUS_SERVICE, ETABLISSEMENT) values (2, 1, 2, 1)",
                "insert into COMPTE (ID, SERVICE, SOUS_SERVICE, STATUT, TRIMESTRE_COMPTE, ETABLISSEMENT) values (3, 1, 2, 1, 0, 2)",
                "insert into COMPTE (ID, SERVICE, SOUS_SERVICE, STATUT, TRIMESTRE_COMPTE, ETABLISSEMENT) values (4, 1, 2, 1, 0, 1)",
                "insert into COMPTE (ID, SERVICE, FRAIS) values (5, 2, 7)");
            EncaissementModule module = new EncaissementModule(db);
            int lastYear = System.DateTime.Today.Year - 1;

            // The plain call matches 4. With last year's term the TRIMESTRE_COMPTE 0 accounts no
            // longer match, which leaves 2. Sous-service 1 only fits the generic 1. FRAIS 7 on
            // service 2 picks 5, and service 2 without frais finds none, which gives 0.
            Assert.Equal(new[] { 4, 2, 1, 5, 0 }, new[] {
                module.getCompte(10, 1, 2),
                module.getCompte(10, 1, 2, 1, lastYear, 0),
                module.getCompte(10, 1, 1),
                module.getCompte(10, 2, 0, 0, 0, 7),
                module.getCompte(10, 2, 0) });
        }

        [Fact]
        public void WithoutASchoolColumnTheAccountIsFound()
        {
            DataConnectionOCS db = CheckAccesModuleTests.Restaurant("insert into COMPTE (ID, SERVICE, SOUS_SERVICE) values (2, 1, 2)");
            // Dropping the school column checks that getCompte still finds account 2 without it.
            // The finally block adds the column back so that later tests keep the schema.
            db.Exec("alter table COMPTE drop ETABLISSEMENT");
            try
            {
                Assert.Equal(2, new EncaissementModule(db).getCompte(10, 1, 2));
            }
            finally
            {
                db.Exec("alter table COMPTE add ETABLISSEMENT INTEGER");
            }
        }
    }
}
