/*
 * Turns a raw badge read into a Badge by trying three sources in order: the BADGE table, then a
 * decode by one of two STID models checked against INDIVIDU, then a plain Badge built from the raw
 * text. The BADGE_TEMPO_ACTIF flag in PARAM_APPLI decides, through badgeWhereClause, whether the
 * INDIVIDU check also matches temporary badge numbers. A refusal is thrown as an AccesException
 * with code Badge_Inconnu, and it carries the number the model decoded.
 */
using System;
using DMI;

namespace MIVENIX
{
    public class BadgeControl
    {
        /// <summary>
        /// Récupére le numéro de badge en fonction du parametrage badgeParams
        /// </summary>
        /// <param name="badgeLu"></param>
        /// <param name="modelebadge"></param>
        /// <returns></returns>
        public static Badge getBadge(string badgeLu, bool isBadge, ModeleBadge modelebadge, DMISQLInterface dataconnection)
        {
            Badge badge = null;
            // modele pour la liste des badge generique (generique = badge gerer localement avec un badge inactif (specifique a l'etablissement)
            bool badge_tempo_actif = false;
            try
            {
                // Any exception from this read is swallowed, so the INDIVIDU checks then match
                // only the badge column.
                badge_tempo_actif = dataconnection.SelectInt("select BADGE_TEMPO_ACTIF from PARAM_APPLI") == 1;
            }
            catch { }
            if (isBadge)
                badge = BadgeTable.getBadgeNumFromTableBADGE(dataconnection, badgeLu);
           
            // A hit in the BADGE table wins and skips model decoding. With isBadge false, this
            // lookup is not tried at all.
            if (badge != null)
                return badge;
            // Every other model goes straight to the three-argument constructor at the end.
            if (modelebadge == ModeleBadge.ModeleSTID_CarteJeuneMidiPyr || modelebadge == ModeleBadge.ModeleSTID_LorraineMultipass)
            {
                try
                {
                    badge = new Badge(badgeLu, modelebadge);
                }
                catch
                {
                    // If the model cannot decode the read, the fallback Badge is returned at once,
                    // with no INDIVIDU check.
                    badge = new Badge(badgeLu, !(isBadge));
                    return badge;
                }
                // Keep the decoded number so that a refusal reports what the model produced, before
                // the fallback number.
                int C_badge_save = badge.num;
                // A decoded 0 drops the model result, so the final constructor builds the badge
                // from the raw read.
                if (badge.num == 0)//badge TEMPO
                    badge = null;
                else
                    if (dataconnection.SelectInt("select count(*) as N from INDIVIDU where " + badgeWhereClause(badge.num, badge_tempo_actif)) == 0)
                    {
                        badge = null;
                        try
                        {
                            badge = new Badge(badgeLu, !(isBadge));
                            // Only a Puce_UID fallback is checked against INDIVIDU again; a
                            // fallback of any other type is returned as it is.
                            if (badge.Type == BadgeType.Puce_UID
                                && dataconnection.SelectInt("select count(*) as N from INDIVIDU where " + badgeWhereClause(badge.num, badge_tempo_actif)) == 0)
                                throw new AccesException(codeAcces.Badge_Inconnu, badge.num.ToString());
                        }
                        catch (AccesException e)
                        {
                            // Example: model number 1234 with info 5678 gives the info "1234 -
                            // 5678". An AccesException thrown by the Badge constructor itself is
                            // wrapped the same way.
                            if (e.info != string.Empty)
                                throw new AccesException(codeAcces.Badge_Inconnu, C_badge_save.ToString() + " - " + e.info);
                            throw new AccesException(codeAcces.Badge_Inconnu, C_badge_save.ToString());
                        }
                        catch (System.Exception)
                        {
                            throw new AccesException(codeAcces.Badge_Inconnu, C_badge_save.ToString());
                        }
                    }
            }
            if (badge == null)
                badge = new Badge(badgeLu, (isBadge == false), modelebadge);
            return badge;
        }
        public static string badgeWhereClause(int badgeNum, bool badgeTempoActif)
        {
            // Example for 1234 with the flag on: a row matches when badge=1234 and its tempo flag
            // is 0 or null, or when its tempo flag is 1 and badge_tempo=1234.
            return badgeTempoActif
                ? " (badge=" + badgeNum.ToString() + " and (badge_tempo_actif = 0 or badge_tempo_actif is null)) or "
                +  "(badge_tempo_actif = 1 and badge_tempo = " + badgeNum.ToString() + ") "
                : " badge = " + badgeNum.ToString();
        }


        public static Badge getBadge(string badgeLu, bool isBadge, DMISQLInterface dataconnection)
        {
            // Takes the model from the shared Badge.badgeParams.
            return BadgeControl.getBadge(badgeLu, isBadge, Badge.badgeParams.modelebadge, dataconnection);
        }

    }

}
