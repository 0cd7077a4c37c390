/*
 * Decides whether a person's passage is covered by a pre-payment record and can count that
 * passage. The feature is on when any regime sets N_PRE_ENCAISSEMENT above 0; that answer is
 * cached in a static until forceload resets it. PassageAuthorised looks for an unfinanced
 * PRE_ENCAISSEMENT row whose passage count is still below the regime's allowance, and addPassage
 * increments that row's count.
 */
using DMI;


namespace MIVENIX
{
    public class PreEncaissementCheck
    {

        /// <summary>
        /// Cached until forceload, which GeneralParams.loadGeneralParams calls.
        /// </summary>
        private static DMI.DMIBool _activated = DMI.DMIBool.Unknown;

        /// <summary>The next check reads again whether pre-payment is in use.</summary>
        public static void forceload()
        {
            _activated = DMI.DMIBool.Unknown;
        }

        /// <summary>
        /// Returns false while the feature is off. For example, with an allowance of 3 and NPASSAGE
        /// at 2, the row matches and, if v_addPassage is set, NPASSAGE becomes 3. The same row no
        /// longer matches on the next call.
        /// </summary>
        public static bool PassageAuthorised(DataConnectionOCS  v_dataConnection, 
                int individu, DMI.DMIBool isTicket, bool v_addPassage, Service service )
        {
            if (!activated(v_dataConnection))
                return false;

            string tsubservice ="";

             // For the restaurant, True limits the match to sous_service 2 and False to 1.
             // Rows with a null sous_service match both. Unknown adds no filter.
             if (service == Service.C_Restauration)
                 if (isTicket == DMI.DMIBool.True)
                     tsubservice = " and (pr.sous_service = 2  or pr.sous_service is null) ";
                 else
                     if (isTicket == DMI.DMIBool.False)
                        tsubservice = " and (pr.sous_service = 1  or pr.sous_service is null) ";


            // min(pr.id) picks the lowest-ID qualifying row. Only a positive result counts as
            // authorised and is incremented.
            int id = v_dataConnection.SelectInt("select min(pr.id) as N from PRE_ENCAISSEMENT pr " +
                " join INDIVIDU i on i.id=pr.individu "+
                " join regime r on i.regime=r.id "+
                " where  i.id = " + individu.ToString() +
                " and pr.service="+((int)service).ToString() + tsubservice +
                " and r.N_PRE_ENCAISSEMENT is not null "+
                " and pr.FINANCES is null "+
                " and (COALESCE(pr.NPASSAGE,0) < r.N_PRE_ENCAISSEMENT) ");

            if (id > 0 && v_addPassage)
                addPassage(v_dataConnection, id);
            
            return (id > 0);
        }


        /// <summary>
        /// A query failure disables prepayment until the next forceload.
        /// </summary>
        private static bool activated(DataConnectionOCS  v_dataConnection)
        {
            if (_activated == DMI.DMIBool.Unknown)
            {
                try
                {
                    // Any regime with an allowance above zero turns the feature on for everyone.
                    // The check does not look at a particular person.
                    if (v_dataConnection.SelectInt("select count(*) as N from REGIME where N_PRE_ENCAISSEMENT > 0") > 0)
                        _activated = DMI.DMIBool.True;
                    else
                        _activated = DMI.DMIBool.False;
                }
                catch
                {
                    _activated = DMI.DMIBool.False;
                }
            }
            return (_activated == DMI.DMIBool.True);
        }

        private static void addPassage(DataConnectionOCS  v_dataConnection,int preEncID)
        {
            // Checks activation again, so nothing is written while the feature is off.
            if (!activated(v_dataConnection))
                return;
            
            v_dataConnection.Exec("update PRE_ENCAISSEMENT set NPASSAGE= COALESCE(NPASSAGE,0)+1 where id=" +
                                preEncID.ToString());
        }

    }
}
