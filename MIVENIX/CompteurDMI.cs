/*
 * Drives one passage counter as a Periph. It reads its count from the database and pushes the
 * count to an optional display. The constructor that takes a config picks an on-screen display for
 * virtual or touch-panel counters, a serial display when a COM port is set, and otherwise none.
 * displayCount sends only changed values and records Reponse_OK or Non_Reponse. The static
 * newPassageAdded shares one highest-seen passage ID across every instance under a lock.
 */
using System.Xml.Serialization;
using System.Windows.Forms;


using DMI;

namespace MIVENIX
{
    public class CompteurDMI: Periph, CompteurDMIDisplayInterface
    {
        /// <summary>
        /// May stay null. Then displayCount only records the value, and start and test report
        /// success.
        /// </summary>
        CompteurDMIDisplayInterface _displayCompteur;
        int _currentRepas;
        int[] _readerList;
        bool _withPassageRegul = true;
        /// <summary>
        /// Starts at -1, so the first displayCount of any other value is sent.
        /// </summary>
        int _currentCount = -1;
        bool _decompteResa = false;
        int _idTouchPanel = -1;

        public CompteurDMI(CompteurDMIDisplayInterface v_displayCompteur): base(0)
        {
            this.typePeriph = Periph.type.Compteur;
            _displayCompteur = v_displayCompteur;
        }

        public CompteurDMI(CompteurDMIDisplayInterface v_displayCompteur, int[] v_readerList)
            : base(0)
        {
            this.typePeriph = Periph.type.Compteur;
            _displayCompteur = v_displayCompteur;
            _readerList = v_readerList;
        }

        /// <summary>
        /// The name comes from the designation when it is non-empty. Otherwise it is built from the
        /// ID and the COM port: ID 4 on COM 2 gives "Compteur 4 com2", and ID 4 with COM 0 gives
        /// "Compteur 4".
        /// </summary>
        public CompteurDMI(CompteurConfig config)
            : base(config.id)
        {
            this.typePeriph = Periph.type.Compteur;

            if (config.designation != "")
                base.name = config.designation;
            else
                if (config.com != 0)
                    base.name = "Compteur " + base.Id.ToString() + " com" + config.com.ToString();
                else
                   base.name =  "Compteur " + base.Id.ToString();

            _idTouchPanel = config.idTouchPanel;
            // A virtual flag or a non-zero touch-panel ID takes priority over the COM port. With
            // none of the three set, no display is created.
            if (config.virtuel || config.idTouchPanel != 0)
                _displayCompteur = new CompteurDMIDisplayOnControl(this.name,null);
            else
                if (config.com != 0)
                    _displayCompteur = new CompteurDMISerial(config.com);
                
            _readerList = config.getLecteurs();
            _service = (Service)config.service;
            _decompteResa = config.decompte;


        }

        public bool displayCount(int value)
        {
            return displayCount(value, false);
        }

        /// <summary>
        /// Sends only when the value changed or forceDisplay is set. A send failure sets state to
        /// Non_Reponse.
        /// </summary>
        public bool displayCount(int value, bool forceDisplay)
        {
            bool ret = true;
            if (_displayCompteur != null)
            {
                if (forceDisplay || _currentCount != value)
                {
                    ret = _displayCompteur.displayCount(value);
                    if (!ret)
                        this.state = States.Non_Reponse;
                    else
                        this.state = States.Reponse_OK;
                }

            }
            // Recorded even when nothing was sent or the send failed. A later call with the same
            // value is therefore skipped unless forceDisplay is set.
            _currentCount = value;
            return ret;
        }

        public int currentCount
        {
            get { return _currentCount; }
        }

        /// <summary>
        /// A restaurant counter counts passages for its reader list (an empty list when none is
        /// set), with regulation passages included. Any other service counts the reservations for
        /// the lunch, using the decompte flag.
        /// </summary>
        public int getCountPassage(DataConnectionOCS vdataconnection)
        {
            if(this.service == Service.C_Restauration)
                return DataOCSLoader.getCountPassage(vdataconnection, _service, _withPassageRegul, getReaderIDList());
            else
               return CompteurResaDejeuner.getCountResasOfDejeuner(vdataconnection,_decompteResa);
            
        }


        /// <summary>
        /// A counter without a display has nothing to start, stop or test: it counts and succeeds.
        /// </summary>
        public bool start()
        {
            if (_displayCompteur == null || _displayCompteur.start())
            {
                this.state = States.Reponse_OK;
                return true;
            }
            else
            {
                this.state = States.Non_Reponse;
                return false;
            }

        }

        public void stop()
        {
            if (_displayCompteur != null)
                _displayCompteur.stop();

        }

        public override bool test()
        {
            return _displayCompteur == null || _displayCompteur.test();
        }

        public override string ToString()
        {
            string res = "";
            if (_id != 0)
                res = _id.ToString() + " - ";
            if (_name != "")
                res = res + _name.ToString() + " - ";

            // Builds pieces such as "5 - Hall - " followed by the service, an optional decompte
            // note, each reader ID followed by " , ", and the display's own text.
            res = res + " - Service " + OCSCommon.serviceToString(this.service);
            if (_decompteResa)
                res+=" - Decompte des réservations ";

            if (_readerList != null && _readerList.Length > 0)
            {
                res += " - Lecteurs : ";
                foreach (int lec in _readerList)
                    res = res + lec.ToString() + " , ";

            }

            if (_displayCompteur != null)
                res = res + " - Affichage sur : " + _displayCompteur.ToString();

            return res;
        }

        private static long _lastPassageID=0;

        /// <summary>
        /// The database query runs outside the lock. Only the compare-and-store is locked, so
        /// concurrent callers cannot both report the same new ID. For example, a stored 120 and a
        /// query result of 125 return true and store 125; a later 125 returns false.
        /// </summary>
        public static bool newPassageAdded(DataConnectionOCS vdataconnection)
        {

            long i = DataOCSLoader.lastPassageAdded(vdataconnection);
            lock(lock_lastPassageID)
            {
                if (i > _lastPassageID)
                {
                    _lastPassageID = i;
                    return true;
                }
                else
                    return false;
            }
        }

        private static object lock_lastPassageID = new object();

        public int idTouchpanel
        {
            get { return _idTouchPanel; }

        }

        /// <summary>
        /// Gives the passage query a non-null array even when no reader list was set.
        /// </summary>
        private int[] getReaderIDList()
        {
            if (_readerList == null)
                return new int[0];
            else
                return _readerList;
        }
		
		        

    }

}
