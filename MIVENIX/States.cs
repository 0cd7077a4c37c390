/*
 * Lists four states: not initialized, no reply, reply OK, not active.
 */
namespace MIVENIX
{
    public enum States { Non_init, Non_Reponse, Reponse_OK, Non_actif };
}
