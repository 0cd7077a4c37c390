/*
 * Lists badge functions. FB_End comes after the last real value, so its number equals the count of
 * the values before it.
 */
namespace MIVENIX
{
    public enum BadgeFonction
    {
        FB_Inconnue , FB_PassageClient, FB_LaisserPasser, FB_ForcerRefus , FB_CleControleAcces
        , FB_CleControleDebit, FB_CleControleReservation, FB_Compteur, FB_TicketPM, FB_EssaiOuverture
        , FB_AccesContinue, FB_Configuration, FB_Passagemanuel, FB_End
    }
}
