/*
 * Checks how Badge turns a read into site, number, type and function, and which reads it refuses
 * with Badge_Invalide. The shared BadgeParams names sites 12345 and 507 and turns on modulo
 * checking. Each test overwrites the static Badge.badgeParams, and Dispose restores the value
 * saved when the class was built.
 */
using System;
using MIVENIX;
using Xunit;

namespace Tests
{
    /// <summary>Badge reads decoded by Badge with the shared BadgeParams set as loadFromBase would set them.</summary>
    public class BadgeTests : IDisposable
    {
        readonly BadgeParams shared = Badge.badgeParams;

        public void Dispose()
        {
            Badge.badgeParams = shared;
        }

        static BadgeParams Params()
        {
            return Badge.badgeParams = new BadgeParams { sitesID = new int[] { 12345, 507 }, controler_modulo = true };
        }

        /// <summary>"site/number type function".</summary>
        static string Decoded(Badge b)
        {
            string dmi = b.getBadgeNumFormatDMI();
            // The DMI form begins with the five-digit site and the six-digit number, giving
            // strings such as "12345/000042".
            return dmi.Substring(0, 5) + "/" + dmi.Substring(5, 6) + " " + b.Type + " " + b.Fonction;
        }

        [Fact]
        public void ReadsGiveSiteNumberTypeAndFunction()
        {
            Params();
            // With true as second argument, the short read "1234" comes out as number 1234 on site
            // 00000.
            Assert.Equal("00000/001234 BadgeClient FB_PassageClient", Decoded(new Badge("1234", true)));
            Assert.Equal("12345/000042 BadgeClient FB_PassageClient", Decoded(new Badge("1234500429")));
            Assert.Equal("12345/012345 BadgeJetable FB_PassageClient", Decoded(new Badge("123459123459")));
            // 220244541317 is 123450004265 encrypted; its own site 22024 is not one of ours.
            Assert.Equal("12345/000426 BadgeClient FB_PassageClient", Decoded(new Badge("220244541317")));
            Assert.Equal("00507/000042 BadgeClient FB_PassageClient", Decoded(new Badge("0A00700425")));
            Assert.Equal("00000/999903 BadgeTechnique FB_CleControleAcces", Decoded(new Badge("000009999031")));

            // Encrypting and then decrypting must give back the same read, for a barcode and for a
            // prox read alike.
            foreach (string read in new string[] { "123450004265", "0A00700425" })
                Assert.Equal(read, CryptageTableBadge.decrypt(CryptageTableBadge.crypt(read)));

            // badge settings not loaded: no site check, the prox read is still converted
            Badge.badgeParams = null;
            Assert.Equal("00507/000042 BadgeClient FB_PassageClient", Decoded(new Badge("0A00700425")));
        }

        [Fact]
        public void InvalidReadsAreRefusedExceptTheStandardForcerRefusCode()
        {
            BadgeParams p = Params();
            // Length, modulo, site unknown even decrypted, client of site 0, technical function 50.
            foreach (string read in new string[] { "12345", "1234500428", "5432100429", "0000000420", "123459999502" })
                Assert.Equal(codeAcces.Badge_Invalide, Assert.Throws<AccesException>(() => new Badge(read)).Code);
            Assert.Equal(codeAcces.Badge_Invalide, Assert.Throws<AccesException>(() => new Badge("12a", true)).Code);

            // Once only encrypted barcodes and prox reads are allowed, the plain reads accepted
            // above are refused. The encrypted read still gives number 426.
            p.codeBarreCrypted_only = p.proxCrypted_only = true;
            foreach (string read in new string[] { "1234500429", "0A00700425" })
                Assert.Equal(codeAcces.Badge_Invalide, Assert.Throws<AccesException>(() => new Badge(read)).Code);
            Assert.Equal(426, new Badge("220244541317").num);

            // The standard forcing-refusal code must still decode as a technical badge with the
            // ForcerRefus function under these restricted settings.
            Badge forcerRefus = new Badge(Badge.BADGE_forcerRefus_std);
            Assert.Equal(BadgeType.BadgeTechnique, forcerRefus.Type);
            Assert.Equal(BadgeFonction.FB_ForcerRefus, forcerRefus.Fonction);
        }
    }
}
