/*
 * Looks badges up in the BADGE table, which has either a plain layout or one with encrypted
 * NUM_CRP and LU_CRP columns. The layout is detected once from the schema and cached in a static,
 * so every lookup in the process shares it. getBadgeNumFromTableBADGE maps a read to a Badge built
 * from the stored number, function and type. getBadgeLuFromBadgeIndiv goes the other way, from an
 * individual number to the stored read.
 */
using System;
using DMI;
using System.Data;

namespace MIVENIX
{
    public class BadgeTable
    {


        static DMIBool _tableIsCrypted = DMIBool.Unknown;
        public static DMIBool tableIsCrypted { get { return _tableIsCrypted; } }

        /// <summary>
        /// Queries the schema only while the state is Unknown; once set, the state is never
        /// re-read.
        /// </summary>
        public static void setTableIsCrypted(DMISQLInterface dataconnection)
        {
            if (_tableIsCrypted == DMIBool.Unknown)
                _tableIsCrypted = DMIBoolConvert.fromBool(dataconnection.SelectInt(DMIFirebird.fieldExistsInTable_sql("BADGE", "NUM_CRP")) > 0);
        }

        /// <summary>
        /// Tries several spellings of the read, so a stored value without the prox prefix or
        /// leading zeros still matches. For "0A00123" the prox variant is "123", while stripping
        /// zeros from the whole read gives "A00123". Only the first matching row is used, and null
        /// means no match or any error.
        /// </summary>
        public static Badge getBadgeNumFromTableBADGE(DMISQLInterface dataconnection, string v_badgeLu)
        {
            try
            {
                Badge resultbadge = null;

                bool badgeOn = false;
                string BadgeProxSansZero = string.Empty;
                string BadgeCryptNumSansZero = string.Empty;
                string BadgeDMISansZero = string.Empty;

                if (v_badgeLu.IndexOf("0A") == 0) // si badge de prox 0A010101017777 => 01017777
                {
                    BadgeDMISansZero = v_badgeLu.Substring(2, v_badgeLu.Length - 2); // "1017777" sans le 0A
                    foreach (char c in BadgeDMISansZero)
                    {
                        if (c != '0')
                            badgeOn = true;
                        if (badgeOn)
                            BadgeProxSansZero = BadgeProxSansZero + c; // "1017777" sans les 0
                    }
                }

                badgeOn = false;
                foreach (char c in v_badgeLu)
                {
                    if (c != '0')
                        badgeOn = true;
                    if (badgeOn) // on supprime les zero non significatifs a gauche => 000025 devient 25 
                        BadgeCryptNumSansZero = BadgeCryptNumSansZero + c;
                }

                // Detection runs on first use, so the query below uses the right columns.
                if (tableIsCrypted == DMIBool.Unknown)
                    setTableIsCrypted(dataconnection);

                {
                    string sql = "select * from BADGE ";
                    if (tableIsCrypted == DMIBool.True)
                        sql = sql + " where LU_CRP = " + DMIFirebird.quotedStr(CryptageTableBadge.crypt(BadgeCryptNumSansZero)) +
                            " or LU_CRP = " + DMIFirebird.quotedStr(CryptageTableBadge.crypt(v_badgeLu)); // le double test permet de récupérer un badge prox crypté même si le badge pris en compte n'est pas crypté.
                    else
                    {
                        sql = sql + " where BADGE_NUM = " + DMIFirebird.quotedStr(BadgeCryptNumSansZero) +
                            " or BADGE_NUM = " + DMIFirebird.quotedStr(v_badgeLu) +
                            " or BADGE_NUM = " + DMIFirebird.quotedStr(BadgeProxSansZero);
                    }
                    // In the plain layout, any BADGE_NUM containing the read also matches when the
                    // read is longer than 5 characters.
                    if (tableIsCrypted != DMIBool.True)
                        if (v_badgeLu.Length > 5)
                            sql = sql + " or BADGE_NUM like " + DMIFirebird.quotedStr("%" + v_badgeLu + "%");

                    DataTable table = dataconnection.Select(sql);

                    if (table != null && table.Rows.Count > 0)
                    {
                        DataRow row = table.Rows[0];
                        int num = 0;
                        BadgeFonction fonctiontech = BadgeFonction.FB_PassageClient;
                        BadgeType type = BadgeType.BadgeClient;
                        // if(!row.IsNull("BADGE")) n'existe pas sur tous les systemes en version crypte
                        if (tableIsCrypted == DMIBool.True)
                        {
                            // In the encrypted layout the number is decrypted from NUM_CRP; an
                            // empty value leaves the number at 0.
                            string numcrypteEnString = DMIDataRow.getString(row, "NUM_CRP");
                            if (numcrypteEnString != string.Empty)
                                num = int.Parse(CryptageTableBadge.decrypt(numcrypteEnString));
                        }
                        else if (!row["BADGE"].Equals(System.DBNull.Value))
                            num = (int)row["BADGE"];

                        // A missing function or type defaults to a client passage.
                        if (!row["FONCTION_BADGES_TECH"].Equals(System.DBNull.Value))
                            fonctiontech = (BadgeFonction)((int)row["FONCTION_BADGES_TECH"]);
                        if (!row["TYPE_BADGE"].Equals(System.DBNull.Value))
                            type = (BadgeType)((int)row["TYPE_BADGE"]);

                        resultbadge = new Badge(v_badgeLu, num, fonctiontech, type);
                    }
                }
                return resultbadge;
            }
            catch // en raison du try catch dans le buffer 
            {
                return null;
            }
        }

        /// <summary>
        /// Returns the stored read for an individual number, decrypting LU_CRP when the table uses
        /// the encrypted layout.
        /// </summary>
        public static string getBadgeLuFromBadgeIndiv(DMISQLInterface dataconnection, int badgeIndividu)
        {            
            if (tableIsCrypted == DMIBool.Unknown)
                setTableIsCrypted(dataconnection);

            if (tableIsCrypted == DMIBool.False)
                return dataconnection.SelectString("select BADGE_NUM from BADGE where BADGE = " + badgeIndividu.ToString());
            else
            {
                string crpd = CryptageTableBadge.crypt(badgeIndividu.ToString());
                string badgncrpt = dataconnection.SelectString("select LU_CRP from BADGE where NUM_CRP = " + DMIFirebird.ToSQLString(crpd.ToString()));
                return CryptageTableBadge.decrypt(badgncrpt);
            }
        }
    }
}
