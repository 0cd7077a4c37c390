/*
 * Adds per-reader settings to Periph: display flags each paired with a static general value,
 * reservation constraints, an anti-passback delay, an entry flag and an off-reservation service.
 * The static display helpers return the reader's flag, or the general value when no reader is
 * given.
 */
using DMI;

namespace MIVENIX
{
    public class ReaderBase : MIVENIX.Periph
    {
        /// <summary>
        /// Instance defaults are literals equal to the general values, so a new reader does not
        /// pick up later changes to the statics.
        /// </summary>
        private bool _display_photo = false;
        public static bool displayPhotoGeneral = false;
        public bool display_photo
        {
            get
            {
                return _display_photo;
            }
            set
            {
                _display_photo = value;
            }
        }
        private bool _display_solde = true;
        public static bool displaySoldeGeneral = true;
        public bool display_solde
        {
            get
            {
                return _display_solde;
            }
            set
            {
                _display_solde = value;
            }
        }

        private bool _display_solde_student = true;
        public static bool displaySoldeStudentGeneral = true;
        public bool display_solde_student
        {
            get
            {
                return _display_solde_student;
            }
            set
            {
                _display_solde_student = value;
            }
        }

        private bool _display_solde_postpaiment = false;
        public static bool displaySoldePostpaiementGeneral = false;
        public bool display_solde_postpaiment
        {
            get
            {
                return _display_solde_postpaiment;
            }
            set
            {
                _display_solde_postpaiment = value;
            }
        }

        public int prestationResa = 0; // pas de contrainte
        public int repasResa = 0; // pas de contrainte

        public bool noRecordPassage = false; //(redemarrage des servers sur forçage avec des acces sans record

        /// <summary>
        /// A null reader falls back to the general value, while a non-null reader's own flag wins
        /// even after the general value changed.
        /// </summary>
        public static bool displayPhoto(ReaderBase reader) { if (reader != null) return reader.display_photo; else return displayPhotoGeneral; }
        public static bool displaySolde(ReaderBase reader) { if (reader != null) return reader.display_solde; else return displaySoldeGeneral; }
        public static bool displaySoldeStudent(ReaderBase reader) { if (reader != null) return reader.display_solde_student; else return displaySoldeStudentGeneral; }
        public static bool displaySoldePostpaiement(ReaderBase reader) { if (reader != null) return reader.display_solde_postpaiment; else return displaySoldePostpaiementGeneral; }

        public int AntiPassBack_sec = 20;
        public DMI.DMIBool entree;
        public Service service_hors_resa = Service.C_NoService;

        /// <summary>
        /// Forwards the id to Periph, so type and name stay at Periph's defaults.
        /// </summary>
        public ReaderBase(int v_id) : base(v_id) { }
    }

}
