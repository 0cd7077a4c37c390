/*
 * Loads and refreshes cached general parameters and reads individuals from the INDIVIDU table.
 * GeneralParams reloads every parameter holder in a fixed order. It can do this unconditionally,
 * only where a holder is still null, or when the date or the TRIMESTRECOURANT value in
 * PARAMETRES_GENERAUX has changed. IndivInfo builds its SELECT from the badgeTempoActif flag in
 * CheckAccesGeneralParams.generalParams, so general parameters must be loaded before any lookup. A
 * lookup by badge or ID fills one IndivInfo, while LoadListIndiv returns a filtered list ordered
 * by name and attaches rows from the BADGE table.
 */
using System;
using System.Collections.Generic;
using DMI;
using System.Data;
using static MIVENIX.OCSCommon;

namespace MIVENIX
{
    public class GeneralParams
    {
        #region private
        private static object _lockcurrentDate = new object();
        /// <summary>
        /// Set to today when the class loads, so a day-change check on the start day returns false
        /// until the date moves on.
        /// </summary>
        private static DateTime currentDate = DateTime.Now.Date;
        private static object _lockcurrentTrimestre = new object();
        /// <summary>
        /// Stays 0 until loadGeneralParams runs; only that method and
        /// loadGeneralParams_ifTrimestreChange set it.
        /// </summary>
        private static int currentTrimestre;    
        #endregion

        /// <summary>
        /// Reloads every holder unconditionally; the forceload calls clear their once-only guards
        /// first. currentTrimestre is copied from the TrimestreInfo built a few lines earlier, so
        /// it matches the value just read, and the date is reset so the day check starts again from
        /// today.
        /// </summary>
        public static void loadGeneralParams(DataConnectionOCS dataConnection)
        {
            ReservationControl.forceloadgeneralParamsFrombase(dataConnection);
            PreEncaissementCheck.forceload();

            IndivInfo.forceloadStaticInfos(dataConnection);
            TrimestreInfo.trimestreInfo = new TrimestreInfo(dataConnection, true);
            ParamBourses.paramBourses = new ParamBourses(dataConnection, true);
            // BadgeParams and CheckAccesGeneralParams instances are kept when present and only
            // reloaded, whereas TrimestreInfo and ParamBourses are replaced by new objects.
            if (Badge.badgeParams == null)
                Badge.badgeParams = new BadgeParams();
            Badge.badgeParams.loadFromBase(dataConnection);
            if (CheckAccesGeneralParams.generalParams == null)
                CheckAccesGeneralParams.generalParams = new CheckAccesGeneralParams();
            CheckAccesGeneralParams.generalParams.loadFrombase(dataConnection);
            QuotientFamilial.forceloadQuotientFamilialParams(dataConnection);
            lock (_lockcurrentDate)
                currentDate = DateTime.Now.Date;
            lock (_lockcurrentTrimestre)
                currentTrimestre = TrimestreInfo.trimestreInfo.trimestre;
        }


        /// <summary>
        /// Loads only what is missing; IndivInfo.loadStaticInfos returns at once after its first
        /// run. Returns true only when CheckAccesGeneralParams.generalParams had to be created,
        /// which lets loadGeneralParams_null_orTrimestreChange_orDayChange skip its other checks; a
        /// missing TrimestreInfo or BadgeParams alone still returns false.
        /// </summary>
        public static bool loadGeneralParams_ifNull(DataConnectionOCS dataConnection)
        {
            ReservationControl.loadgeneralParamsFrombase(dataConnection);

            IndivInfo.loadStaticInfos(dataConnection);
            QuotientFamilial.loadQuotientFamilialParams(dataConnection);
             if (TrimestreInfo.trimestreInfo == null) TrimestreInfo.trimestreInfo = new TrimestreInfo(dataConnection, true);
            if (ParamBourses.paramBourses == null) ParamBourses.paramBourses = new ParamBourses(dataConnection, true);
            // Unlike loadGeneralParams, an existing BadgeParams is not reloaded here.
            if (Badge.badgeParams == null)
            {
                Badge.badgeParams = new BadgeParams();
                Badge.badgeParams.loadFromBase(dataConnection);
            }
            if (CheckAccesGeneralParams.generalParams == null)
            {
                CheckAccesGeneralParams.generalParams = new CheckAccesGeneralParams();
                CheckAccesGeneralParams.generalParams.loadFrombase(dataConnection);
                return true;
            }

             return false;
        }

        /// <summary>
        /// The cached date is updated before the full reload, so a second call on the same day
        /// returns false even if that reload threw.
        /// </summary>
        public static bool loadGeneralParams_ifDayChange(DataConnectionOCS dataConnection)
        {
            if (DateTime.Now.Date == currentDate)
                return false;
            else
            {
                lock (_lockcurrentDate)
                    currentDate = DateTime.Now.Date;
                loadGeneralParams(dataConnection);
                return true;
            }
        }

        /// <summary>
        /// Queries TRIMESTRECOURANT on every call. If only loadGeneralParams_ifNull has run,
        /// currentTrimestre is still 0, so the first check triggers a full reload unless the stored
        /// value is 0. Example: cached 2, database 3 → cache set to 3, full reload, returns true.
        /// </summary>
        public static bool loadGeneralParams_ifTrimestreChange(DataConnectionOCS dataConnection)
        {
            int tr = dataConnection.SelectInt("select p.TRIMESTRECOURANT from PARAMETRES_GENERAUX p");
            if (tr == currentTrimestre)
                return false;
            else
            {
                lock (_lockcurrentTrimestre)
                    currentTrimestre = tr;
                loadGeneralParams(dataConnection);
                return true;
            }
        }

        /// <summary>
        /// Runs at most one kind of refresh per call: first load of missing holders, else a full
        /// reload on a new day, else a full reload on a new trimestre. Because a day change reloads
        /// everything, the trimestre check is reached only on a day already loaded.
        /// </summary>
        public static void loadGeneralParams_null_orTrimestreChange_orDayChange(DataConnectionOCS dataConnection)
        {
            if (!loadGeneralParams_ifNull(dataConnection))
                if (!loadGeneralParams_ifDayChange(dataConnection))
                    loadGeneralParams_ifTrimestreChange(dataConnection);
        }

    }

    public class IndivInfo :IndivInfoBase
    {

        #region private

        /// <summary>
        /// Building blocks for getSQLClause. sqlClause and sqlClauseWithMessage already contain the
        /// FROM part, while sqlClauseSelect and sqlClauseFrom are kept apart so the badge tempo
        /// columns can be placed between them.
        /// </summary>
        const string sqlClauseSelect = "SELECT distinct i.ID, i.BADGE, i.NOM, i.PRENOM, i.STATUT, i.REGIME, t.REGIME as REGIMET, i.DIVISION, d.DESIGNATION as DIVISION_DES ";
        const string sqlClauseFrom = " from INDIVIDU i left join DIVISION d on i.division=d.id ";
        /// <summary>
        /// The select lists reference t.REGIME, and this join supplies it; every call in this class
        /// passes true to append it.
        /// </summary>
        const string sqlClauseFromTarif = " left join regime r on i.regime = r.id left join tarif t on t.regime = r.id ";
        const string sqlClause = "SELECT distinct i.ID, i.BADGE, i.NOM, i.PRENOM, i.STATUT, i.REGIME, t.REGIME as REGIMET, i.DIVISION, d.DESIGNATION as DIVISION_DES " +
                                      " from INDIVIDU i left join DIVISION d on i.division=d.id ";

        const string sqlClauseWithMessage = "SELECT distinct i.ID, i.BADGE, i.NOM, i.PRENOM, i.STATUT, i.REGIME, t.REGIME as REGIMET, i.DIVISION, d.DESIGNATION as DIVISION_DES " +
                                     " ,i.MESSAGES " + //reserve pour les utilisations avec messages dans la fiche personne
                                     " from INDIVIDU i left join DIVISION d on i.division=d.id ";

        static object _lockStaticInfo = new object();
        /// <summary>
        /// Read from TOUCHPANEL_PARAMS.DISPLAY_MESSAGES; decides whether single lookups also select
        /// i.MESSAGES.
        /// </summary>
        static bool _withMessage;
        /// <summary>
        /// Guard so loadStaticInfos queries only once, until forceloadStaticInfos clears it.
        /// </summary>
        static bool _staticInfoInitialized;

        #region gestion du sql clause
        /// <summary>
        /// Reads CheckAccesGeneralParams.generalParams, which must already be loaded. When badge
        /// tempo is active the text is rebuilt with BADGE_TEMPO and BADGE_TEMPO_ACTIF, which
        /// LoadFromRow reads under the same flag.
        /// </summary>
        static string getSQLClause(bool withMessage, bool withRegimeAndTarifNotNull)
        {
            if (CheckAccesGeneralParams.generalParams.badgeTempoActif)
                return getSQLClauseWithBadgeTempo(withMessage, withRegimeAndTarifNotNull);
            else
            {
                string sql = "";
                if (withMessage)
                    sql = sqlClauseWithMessage;
                else
                    sql = sqlClause;

                if (withRegimeAndTarifNotNull)
                    sql += sqlClauseFromTarif;

                return sql;
            }
        }


        static string getSQLClauseWithBadgeTempo(bool withMessage, bool withRegimeAndTarifNotNull)
        {
            string sql = "";
            if (withMessage)
                sql = "SELECT distinct i.ID, i.BADGE, i.NOM, i.PRENOM, i.STATUT, i.REGIME, t.REGIME as REGIMET, i.DIVISION, d.DESIGNATION as DIVISION_DES " +
                                      " ,i.MESSAGES"; //reserve pour les utilisations avec messages dans la fiche personne
            else
                sql = sqlClauseSelect;

            // Placed after the select list and before FROM; the leading comma works after either
            // i.MESSAGES or DIVISION_DES.
            sql += " , BADGE_TEMPO, BADGE_TEMPO_ACTIF ";

            sql += sqlClauseFrom;
            if (withRegimeAndTarifNotNull)
                sql += sqlClauseFromTarif;

            return sql;

        }
        #endregion region gestion du sql clause

        #endregion private

        public static bool withMessage { get { return _withMessage; } }

        /// <summary>
        /// The guard is set before the query, so a failing query, swallowed by the empty catch,
        /// leaves _withMessage at its previous value (false on the first run) and is not retried
        /// until forceloadStaticInfos.
        /// </summary>
        public static void loadStaticInfos(DataConnectionOCS dataConnection)
        {
            if (_staticInfoInitialized)
                return;
            _staticInfoInitialized = true;
            try
            {
                bool ldisplaymessage = dataConnection.SelectInt("select DISPLAY_MESSAGES from TOUCHPANEL_PARAMS") == 1;
                lock (_lockStaticInfo)
                    _withMessage = ldisplaymessage;
            }
            catch { }
        }
        public static void forceloadStaticInfos(DataConnectionOCS dataConnection)
        {
            _staticInfoInitialized = false;
            loadStaticInfos(dataConnection);
        }


        public static IndivInfo[] LoadListIndiv(DataConnectionOCS dataConnection)
        {
            return LoadListIndiv(dataConnection, null);
        }


        /// <summary>
        /// Joins each active filter with and; a null listIndivParams adds no WHERE, so every
        /// individual is returned. With default GetListIndivParams and badge tempo off, the clause
        /// is: where badge is not null and (d.DESIGNATION not like '%TEMPO%' or d.DESIGNATION is
        /// null).
        /// </summary>
        public static IndivInfo[] LoadListIndiv(DataConnectionOCS dataConnection, GetListIndivParams listIndivParams)
        {
            string whereClause = "";
            if (listIndivParams != null)
            {
                if (!listIndivParams.commensaux)
                {
                    // Rows with statut 2 are dropped when commensaux is false; LoadFromRow sets
                    // IsEleve only for statut 1.
                    whereClause += " statut <> 2 ";
                }

                if (!listIndivParams.individuWithoutBadge)
                {
                    if (whereClause != "")
                        whereClause += " and ";
                    if (CheckAccesGeneralParams.generalParams.badgeTempoActif)
                        whereClause += " (badge is not null or (badge_tempo_actif = 1 and badge_tempo is not null))";
                    else
                        whereClause += " badge is not null ";
                }

                if (!listIndivParams.tempo)
                {
                    if (whereClause != "")
                        whereClause += " and ";
                    whereClause += " (d.DESIGNATION not like '%TEMPO%'  or d.DESIGNATION is null) ";
                }

                // otherWhereClause is appended verbatim, so it must be SQL over the aliases i, d,
                // r and t.
                if (listIndivParams.otherWhereClause != null && listIndivParams.otherWhereClause != "")
                {
                    if (whereClause != "")
                        whereClause += " and ";
                    whereClause += listIndivParams.otherWhereClause;
                }

                if (whereClause != "")
                    whereClause = " where " + whereClause;
            }
            string sql = getSQLClause(false, true) +
                whereClause +
                " order by nom,prenom ";
            DataTable dataTable = dataConnection.Select(sql);
            IndivInfo[] listIndiv = new IndivInfo[dataTable.Rows.Count];
            // Indexes loaded individuals by badge text so the BADGE table rows can be attached;
            // when two individuals share a badge, only the first in name order is indexed.
            System.Collections.SortedList tblBadges = new System.Collections.SortedList();
            int i = 0;
            foreach (DataRow dataRow in dataTable.Rows)
            {
                // A row that throws while loading is written to the console and skipped; i counts
                // only rows that loaded.
                try
                {
                    IndivInfo pInfo = new IndivInfo();
                    pInfo.LoadFromRow(dataRow);
                    // Badge here may already be the BADGE_TEMPO value set by LoadFromRow.
                    if (pInfo.Badge != string.Empty && !tblBadges.ContainsKey(pInfo.Badge))
                        tblBadges.Add(pInfo.Badge, pInfo);
                    listIndiv[i] = pInfo;
                    i++;
                }
                catch (Exception E)
                {
                    DMIConsole.WriteLine(E.Message);
                }
            }
            bool dealWithBadgeList = true;
            if (dealWithBadgeList)
            {
                // Second pass: each BADGE row whose integer badge matches a loaded individual's
                // badge text, e.g. 42 matching "42", adds its badge_num to that individual. A
                // badge of 0 is never matched.
                dataTable = dataConnection.Select("select * from BADGE");
                foreach (DataRow dataRow in dataTable.Rows)
                {
                    string badge = DMIDataRow.getInt(dataRow, "badge").ToString();
                    if (badge != "0" && tblBadges.ContainsKey(badge))
                    {
                        IndivInfo iInfo = (IndivInfo)tblBadges.GetByIndex(tblBadges.IndexOfKey(badge));
                        iInfo.addBadgeLu(DMIDataRow.getString(dataRow, "badge_num"));
                    }
                }
            }
            return listIndiv;
        }


        /// <summary>
        /// The badge text must parse as a long, else Badge_Inconnu is thrown. The query uses the
        /// parsed number, so "0042" is searched as 42. Badge keeps the raw text until LoadFromRow
        /// overwrites it from the row.
        /// </summary>
        public void LoadIndivInfos(DataConnectionOCS dataConnection, string ident, bool isBadge)
        {
            if (isBadge)
            {
                Badge = ident;
                long badgeNum;
                if (!long.TryParse(ident, out badgeNum))
                    throw new AccesException(codeAcces.Badge_Inconnu);
                string sqlBadge = badgeNum.ToString();
                // With badge tempo on, a main badge is ignored while its owner's badge tempo is
                // active, and an active badge tempo matches on its own.
                if (CheckAccesGeneralParams.generalParams.badgeTempoActif)
                    LoadIndiv(dataConnection, getSQLClause(_withMessage, true) + " where (i.badge=" + sqlBadge +
                    " and (i.badge_tempo_actif = 0 or i.badge_tempo_actif is null)" +
                    ") or (i.badge_tempo_actif = 1 and i.badge_tempo = " + sqlBadge +
                    ")");
                else
                    LoadIndiv(dataConnection, getSQLClause(_withMessage, true) + " where i.badge=" + sqlBadge);
            }
            else
            {
                // int.Parse throws FormatException for non-numeric text; here there is no mapping
                // to an AccesException.
                ID = int.Parse(ident);
                LoadIndiv(dataConnection, getSQLClause( _withMessage,true) + " where i.id=" + ID);
            }
        }

        public void LoadIndivInfos(DataConnectionOCS dataConnection, int indivID)
        {
            LoadIndivInfos(dataConnection, indivID.ToString(), false);
        }

        public void LoadIndivInfos(DataConnectionOCS dataConnection, string v_badge)
        {
            LoadIndivInfos(dataConnection, v_badge, true);
        }

       
        /// <summary>
        /// Only the first row is used. An empty result is reported as Badge_Inconnu even for a
        /// lookup by ID.
        /// </summary>
        void LoadIndiv(DataConnectionOCS dataConnection, string sql)
        {
            DataTable dataTable = dataConnection.Select(sql);
            if (dataTable.Rows.Count > 0)
            {
                // A person without a regime, or whose regime has no tariff, is refused with
                // codeAcces.Tarif_Indisponible rather than loaded partly.
                if (dataTable.Rows[0]["REGIME"] == DBNull.Value)
                    throw new AccesException(codeAcces.Tarif_Indisponible);
                else if (dataTable.Rows[0]["REGIMET"] == DBNull.Value)
                    throw new AccesException(codeAcces.Tarif_Indisponible); 
                else
                    LoadFromRow(dataTable.Rows[0]);
            }
            else
                throw new AccesException(codeAcces.Badge_Inconnu);
        }

        /// <summary>
        /// A property is left unchanged when its column is null. NomPrenom is NOM, a space, then
        /// PRENOM. divisionDes and message are appended to with a leading space, so loading the
        /// same instance twice repeats them.
        /// </summary>
        public  void LoadFromRow(DataRow r)
        {
            ID = (int)r["ID"];
            if (r["BADGE"] != DBNull.Value) Badge = r["BADGE"].ToString();
            if (r["STATUT"] != DBNull.Value) IsEleve = (int)r["STATUT"] == 1;
            if (r["REGIME"] != DBNull.Value) regime = (int)r["REGIME"];
            if (r["DIVISION"] != DBNull.Value) division = (int)r["DIVISION"];
            if (r["NOM"] != DBNull.Value) NomPrenom = r["NOM"].ToString();
            if (r["PRENOM"] != DBNull.Value) NomPrenom += " " + r["PRENOM"].ToString();
            if(r["DIVISION_DES"]!=DBNull.Value)divisionDes+= " " + r["DIVISION_DES"].ToString();
            if (r.Table.Columns.Contains("MESSAGES"))
                if (r["MESSAGES"] != DBNull.Value && r["MESSAGES"].ToString().Trim() != "")
                    message += " " + r["MESSAGES"].ToString();
            // Example: BADGE 1001 with BADGE_TEMPO_ACTIF 1 and BADGE_TEMPO 77 gives Badge "77"; an
            // inactive or non-positive BADGE_TEMPO keeps 1001.
            if (CheckAccesGeneralParams.generalParams.badgeTempoActif)
            {
                if (DMIDataRow.getInt(r, "BADGE_TEMPO_ACTIF") == 1 && DMIDataRow.getInt(r, "BADGE_TEMPO") > 0)
                    Badge = DMIDataRow.getInt(r, "BADGE_TEMPO").ToString();
            }
        }

        public void LoadPhoto(DataConnectionOCS dataConnectionPhoto)
        {
            // Uses its own connection for photos, keyed by _ID, so ID must already be loaded.
            _photo = DataOCSLoader.GetPhoto(dataConnectionPhoto, _ID);
        }
        /// <summary>
        /// Replaces message rather than appending to it. Nothing is read when ID is 0, and any
        /// error leaves message as it was.
        /// </summary>
        public void LoadMessage(DataConnectionOCS dataConnection)
        {
            try
            {
                if (ID != 0)
                    message = dataConnection.SelectValue("select MESSAGES from INDIVIDU where ID=" + ID).ToString();
            }
            catch
            { }
        }

        #region classe pour parramettrer l'obtention de la liste d'individu
        /// <summary>
        /// Defaults: commensaux included; individuals without a badge and TEMPO divisions excluded.
        /// </summary>
        public class GetListIndivParams
        {
            public bool individuWithoutBadge = false;
            public bool commensaux = true;
            public bool tempo = false;
            public string otherWhereClause;
        }
        #endregion classe pour parramettrer l'obtention de la liste d'individu

    }
}
