/*
 * Plain value holding a passage ID, a montant and a porteMonnaie ID.
 */
namespace MIVENIX
{
    public struct ReservationDone
    {
        public long IDpassage;
        public decimal montant;
        public long porteMonnaie;
    }
}
