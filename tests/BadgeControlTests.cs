/*
 * Checks that BadgeControl.getBadge turns a read into a badge number using the shared test
 * database. It looks first in BADGE with plain columns, then through INDIVIDU.BADGE for one badge
 * model, then in BADGE again once encrypted columns are added. The test adds those columns itself
 * and drops them in finally. It resets BadgeTable's cached encryption mode after every column
 * change so the next lookup sees the current columns.
 */
using System.Reflection;
using MIVENIX;
using Xunit;

namespace Tests
{
    [Collection("database")]
    public class BadgeControlTests
    {
        /// <summary>BadgeTable keeps whether BADGE is encrypted; forget it when its columns change.</summary>
        static void ForgetBadgeTableMode()
        {
            // The field is private and static, so reflection is the only way to reset it; its name
            // must stay in step with BadgeTable.
            typeof(BadgeTable).GetField("_tableIsCrypted", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, DMI.DMIBool.Unknown);
        }

        [Fact]
        public void FindsTheBadgeInTableBadgeClearOrEncryptedElseThroughIndividu()
        {
            DataConnectionOCS db = TestDatabase.Empty(
                "insert into BADGE (BADGE, BADGE_NUM, TYPE_BADGE) values (42, '0A01017777', 0)",
                "insert into INDIVIDU (ID, BADGE) values (10, 123456)");
            ForgetBadgeTableMode();
            try
            {
                Assert.Equal(42, BadgeControl.getBadge("0A01017777", true, ModeleBadge.ModeleUnknown, db).num);
                Assert.Equal(123456, BadgeControl.getBadge("000001E240", true, ModeleBadge.ModeleSTID_CarteJeuneMidiPyr, db).num);
                // A read that matches no INDIVIDU badge must throw AccesException with
                // Badge_Inconnu rather than return a badge.
                AccesException e = Assert.Throws<AccesException>(() => BadgeControl.getBadge("000001E241", true, ModeleBadge.ModeleSTID_CarteJeuneMidiPyr, db));
                Assert.Equal(codeAcces.Badge_Inconnu, e.Code);

                TestDatabase.Exec(db, "alter table BADGE add NUM_CRP BIGINT, add LU_CRP VARCHAR(18)",
                    "insert into BADGE (NUM_CRP, LU_CRP) values (" + CryptageTableBadge.crypt("43") + ", '" + CryptageTableBadge.crypt("ABC123") + "')");
                ForgetBadgeTableMode();
                Assert.Equal(43, BadgeControl.getBadge("ABC123", true, ModeleBadge.ModeleUnknown, db).num);
            }
            finally
            {
                TestDatabase.Exec(db, "delete from BADGE");
                try { db.Exec("alter table BADGE drop NUM_CRP, drop LU_CRP"); } catch (FirebirdSql.Data.FirebirdClient.FbException) { }
                ForgetBadgeTableMode();
            }
        }
    }
}
