using System;
using System.IO;
using System.IO.Ports;
using System.Collections;
using System.Threading;
using System.Runtime.CompilerServices;

using System.Collections.Generic;

using DMI;

using RecogSys.RdrAccess;

namespace HandKeyControl
{
    /// <summary>
    /// This is thrown when a reader command returns 0 where an answer is required. Reader may be
    /// null when it is built from a message alone.
    /// </summary>
    public class NoResponseException : Exception
    {
        DMIHandReader _Reader;
        public DMIHandReader Reader
        {
            get
            {
                return this._Reader;
            }
        }
        public string GetMessage()
        {
            if (_Reader != null)
                return "Le lecteur " + _Reader.Designation + " ne répond pas";
            else
                return "Un lecteur ne répond pas";
        }
        public NoResponseException(DMIHandReader r) : base("Le lecteur ne répond pas")
        {
            this._Reader = r;
        }

        public NoResponseException(string s) : base(s)
        {
        }


    }

    /// <summary>
    /// Each property reads Params.Parametres on every access, so a change to the parameters applies
    /// to the next call.
    /// </summary>
    public class TimeOutms
    {
        public static uint GetStatus 
        { 
            get 
            {
                return Params.Parametres.TimeOutms_GetStatus;
            }
        }
        public static uint DefautSerial 
        {
            get 
            {
                return Params.Parametres.TimeOutms_DefautSerial;
            }
        }
        public static uint LongOperation 
        { 
            get 
            {
                return Params.Parametres.TimeOutms_LongOperation;
            }
        }
    }


	public class DMIHandReader : CRsiHandReader
	{
        public delegate void EventReaderStateChange(DMIHandReader r, MIVENIX.States OldState);
        public delegate void EventOnMsg(string val);
        public delegate void EventBadgePass(DMIHandReader lecteur, string badge);

		private string _Designation;
		private int _LecteurID;
        private byte _Bus;
		private int _ComNum;
        private int _ComBadge;
		private MIVENIX.States _State;
		private bool _NoControl;
        public int CountPassage;
        private DateTime lastbadgeTime;


		internal  SerialPort _serialBadge;
		RSI_DATALOG _DataLog = null;
        System.Threading.Timer timerEndOpenDoor = null;
        System.Threading.TimerCallback timerDelegate;

		public string GetName()
		{
			return this.Designation;
		}

		/// <summary>
		/// Nom du lecteur
		/// </summary>
		public string Designation
		{
			get
			{
                // An unnamed reader is shown by its bus, for example "Lecteur Bus 3".
                if (this._Designation == "" | this._Designation == null)
                {
                    return "Lecteur Bus " + this.Bus;
                }
                return this._Designation;
			}
			set
			{
                _Designation = value;
			}
		}

		/// <summary>
		/// Etat du lecteur et tentative de reconnexion si problème démarrage
		/// </summary>
		public MIVENIX.States State
		{
			get
			{
				return _State;
			}
            set
            {
                if (value == MIVENIX.States.Reponse_OK)
                {
                    // Sinon un badge non booké pendant un demarrage peut 
                    // ne pas etre débooké
                    System.Threading.Thread.Sleep(1);
                }
                MIVENIX.States OldState = _State;
                this._State = value;
                try
                {
                    // Valable uniquement si supervision démarrée
                    if (OldState != _State)
                        OnStateChange(this, OldState);
                }
                catch
                { }

            }

		}

		/// <summary>
		/// Une demande de badgeCheckin a été envoyé au serveur mais pas encore 
		/// de dégel du lecteur
		/// </summary>
		public bool NoControl
		{
			get
			{
				return this._NoControl;
			}
			set
			{
				_NoControl = value;
			}
		}

		/// <summary>
		/// Une demande de badgeCheckin a été envoyé et 
		/// refusé par le serveur 
		/// </summary>
		public bool AccesChecked
		{
			get
			{
				return this._AccesChecked;
			}
			set
			{
				this._AccesChecked = value;
			}
		}

        private bool _AccesChecked = true;

        private bool _CreditChecked = true;

		/// <summary>
		/// Le credit de passage a été bien débité (pour des controlles avec decompte)
		/// </summary>
        public bool CreditChecked
		{
			get
			{
				return this._CreditChecked;
			}
			set
			{
				this._CreditChecked = value;
			}
		}

		/// <summary>
		/// Lecteur prêt
		/// </summary>
        public int ComBadge
		{
            get
            {
                return _ComBadge;
            }
            set
            {
                _ComBadge = value;
            }
		}
		public bool IsActif
		{
			get
			{
				return !(this.State == MIVENIX.States.Non_actif);
			}
			set
			{
				// Activating changes state only from Non_actif, so an error state is not
				// overwritten. Deactivating always forces Non_actif.
				if (value & this.State == MIVENIX.States.Non_actif)
				{
					this.State = MIVENIX.States.Non_init;
				}
				else
				{
					if ((value == false))
						this.State = MIVENIX.States.Non_actif;
				}
			}
		}


        public int LecteurID
		{
			get
			{
				return this._LecteurID;
			}
			set
			{
				this._LecteurID = value;
			}
		}

        public int ComNum 
        {
            get
            {
                return this._ComNum;
            }
            set
            {
                this._ComNum = value;
            }
        }
        /// <summary>
        /// Valeur du bus physique trouvé dans le network
        /// </summary>
        public Byte Bus
        {
            get
            {
                // Address 255 or no attached network means the physical address is unknown, so the
                // value last set through Bus is returned.
                if (this.GetAddress() == 255 | this.GetNetwork() == null)
                {
                    return this._Bus;
                }
                return this.GetAddress();
            }
            set
            {
                this._Bus = value;
                // Without a network, the address is only stored here and is applied by the base
                // constructor when one is given.
                if (GetNetwork() != null)
                {
                    this.SetAddress(value);
                }
               
            }
        }

        public DMIHandReader(CRsiNetwork network, byte addr) : base(network, addr)
        {

        }


        public DMIHandReader() : base()
        { }

        public DMIHandReader(string name, int id) 
        {
            this.Designation = name;
            this.LecteurID = id;
        }

        public DMIHandReader(string name, int id, byte addr)
        {
            this.Designation = name;
            this.LecteurID = id;
            this.Bus = addr;
        }
        /// <summary>
        /// Changer la date heure courante  du lecteur 
        /// </summary>
        public bool SetDateTime()
        {
            DateTime d = DateTime.Now;
            RSI_TIME_DATE time_dtae = new RSI_TIME_DATE();
            time_dtae.second = (byte)d.Second;
            time_dtae.minute = (byte)d.Minute;
            time_dtae.hour = (byte)d.Hour;
            time_dtae.day = (byte)d.Day;
            time_dtae.month = (byte)d.Month;
            // The year is sent as an offset from 2000 in a byte; 2024 becomes 24.
            time_dtae.year = (byte)(d.Year - 2000);
            // The RSI commands return 0 on failure; any other value is treated as success.
            return (this.CmdPutTime(time_dtae) != 0);
        }

        public RSI_DATALOG Datalog
        {
            get
            {
                return _DataLog;
            }
        }

        /// <summary>
        /// Renseigne la variable datalog du lecteur avec le contenu du lecteur
        /// </summary>
        public void loadDataLog()
        {
			// The same RSI_DATALOG instance is reused, so each load overwrites the previous
			// contents that Datalog exposes.
			if (_DataLog == null)
                _DataLog = new RSI_DATALOG();
            const int nbEssais = 3;
            if (this.CmdGetDatalog(_DataLog) == 0)
            {
                int iter = 1;
                int ack = 0;
                // If the current datalog read returns 0, the previous datalog is requested, for at
                // most nbEssais reads in total (3). NoResponseException is thrown only when all of
                // them fail.
                while (iter < nbEssais && (ack = this.CmdGetPreviousDatalog(_DataLog)) == 0)
                {
                    iter += 1;
                }
                if (ack == 0)
                {
                    throw new NoResponseException(this);
                }
            }
        }

        public bool CheckIfDataLog()
        {
            RSI_STATUS status = new RSI_STATUS();
            if (!this.CmdGetStatus(status))
            {
                throw new NoResponseException(this); //Else comm is not yet established. wait.
            }
            else if (status.dlog_rdy > 0)
            {
                // loadDataLog runs only when the status reports a log ready (dlog_rdy > 0). A
                // reader that does not answer throws instead of returning false.
                this.loadDataLog();
                return true;
            }
            return false;
        }

        /// <summary>
        /// Teste l'étate d eréponse du lecteur : status et date et heure
        /// </summary>
    	public bool CheckResponse()
    	{
    		try
    		{
                    RSI_STATUS status = new RSI_STATUS();
                    if (this.CmdGetStatus(status))
                    {
                        // In this class, Reponse_OK is the state for "the reader answers"
                        // (see ReponseOK), and Non_Reponse is the state for "no answer". The
                        // clock is set only on the transition into the answering state, not on
                        // every poll.
                        if (this.State != MIVENIX.States.Reponse_OK)
                        {
                            this.State = MIVENIX.States.Reponse_OK;
                            this.SetDateTime();
                            
                        }
                    }
                    else
                    {
                        if (this.State != MIVENIX.States.Non_Reponse) this.State = MIVENIX.States.Non_Reponse;
                    }
                }
                catch
                {
                    // Any communication exception is treated as no answer.
                    this.State = MIVENIX.States.Non_Reponse;
                }
            return this.State == MIVENIX.States.Reponse_OK;
    	}

        /// <summary>
        /// Le status des lecteurs HKIV (MX2) ou HK (MXn) est tantôt sur 46
        /// bytes tantôt sur 44 bytes. Le fait d'effectuer
        /// une nouvelle commande permet au lecteur de l'envoyer.
        /// </summary>

        public bool CmdGetStatus(RSI_STATUS r)
        {
            bool retValue;
            //De la première fois on peut avoir une réponse null (1) avec le lcteur DMI
            if (base.CmdGetStatus(r) > 0)
            {
                retValue = !RSI_STATUS_DMI.IsNullStatus(r);
            }
            else return false;
            // A valid first answer returns at once; only an empty status triggers the second
            // request.
            if (retValue) return retValue;

            if (base.CmdGetStatus(r) > 0)  {
                retValue = !RSI_STATUS_DMI.IsNullStatus(r);
            }
            else
            {
                return false;
            }
            return retValue;
        }

        public UserInfos GetLastScore()
        {
            UserInfos user = new UserInfos();

            RSI_RESULTS results = new RSI_RESULTS();
            if (CmdGetResults(results) == 1)
            {
                user.LastScore = results.score;
                //Dans le cas d'un checkin testé en local. L'objet user est créé même s'il n'existe pas dans le lecteur
                user._IDRead = results.pID.GetID();
            }
            else
                throw new Exception("Impossible de récupérere Last Score");
            return user;
        }

        /// <summary>
        /// Charge le lecteur câblé en entrée dans un arraylist
        /// </summary>
        /// <returns>Retourne l'arraylist chargé </returns>
        ///	
        public ArrayList GetAllUsers()
        {
            UserInfos.Users = new ArrayList();
            var readerInfo = new RSI_READER_INFO();
            if (CmdGetReaderInfo(readerInfo) == 0)
            {
                throw new NoResponseException(this);
            }
            if (readerInfo.usersEnrolled == 0)
            {
                return UserInfos.Users;
            }

            this.BlockReader("Attendez", "Sauvegarde...");
            try
            {
                int nDataBanksToRetrieve;
                if (readerInfo.model == RSI_MODEL.MX2)
                {
                    // An MX2 holds 53 users per data bank; other models hold 256. For example, 120
                    // users on an MX2 give ceil(120/53) = 3 banks, while on another model they
                    // give 1 bank.
                    nDataBanksToRetrieve = (int) Math.Ceiling(readerInfo.usersEnrolled / 53.0);
                }
                else
                {
                    nDataBanksToRetrieve = (int) Math.Ceiling(readerInfo.usersEnrolled / 256.0);
                }
                var rDataBank = new CRsiDataBank();
                for (ushort i = 0; i < nDataBanksToRetrieve; i++)
                {
                    // A bank whose read returns 0 is skipped without error, so the returned list
                    // can be shorter than usersEnrolled.
                    if (this.CmdGetDataBank(i, rDataBank) != 0)
                    {
                        UserInfos.AddUsers(rDataBank.Get());
                    }
                }
                // The reader stays in idle mode with the "Sauvegarde" message until UnBlockReader
                // runs, so it is called on both the normal and the exception path.
                this.UnBlockReader();
            }
            catch
            {
                this.UnBlockReader();
                throw;
            }

            return UserInfos.Users;
        }

        /// <summary>
        /// Ecrase le contenu du lecteur en entréee par les valeurs de l'arraylist passé en paramètre
        /// </summary>

        public void SendAllUsersToLecteur(ArrayList Users)
        {
            try
            {
                foreach (UserInfos u in Users)
                {
                    // Every reject threshold is forced to 0 before the banks are built, for the
                    // same reason as in SendUserToLecteur. The caller's UserInfos objects are
                    // modified in place.
                    u.reject = 0;
                }
                this.BlockReader("Attendez", "Restauration...");
                var userDataBanks = UserInfos.GetUsersDataBanks(Users);
                ushort i = 0;
                foreach (byte[] user in userDataBanks)
                {
                    var databank1901 = new CRsiDataBank();
                    databank1901.Set(user);
                    // Banks are written from index 0 upward in list order. The first failed write
                    // throws, and later banks are not sent.
                    if (this.CmdPutDataBank(i++, databank1901) == 0)
                    {
                        throw new Exception("Erreur envoi Users vers lecteur");
                    }
                }
                this.UnBlockReader();
            }
            catch
            {
                this.UnBlockReader();
                throw;
            }
        }

        public UserInfos GetUser(int ID)
        {
            UserInfos tu = new UserInfos();
            
            RSI_USER_RECORD u1901_User = new RSI_USER_RECORD();
            RSI_ID id = new RSI_ID();
            tu._IDRead = ID.ToString();
            id.SetID(ID.ToString());
            if (this.CmdGetUser(id, u1901_User) != 0)
            {

                byte[] Template = u1901_User.pTemplateVector.Get();
                for (int i = 0; i < Template.Length; i++)
                {
                    // tu.Template must be at least as long as the template vector read from the
                    // reader.
                    tu.Template[i] = Template[i];
                }
                try
                {
                    // An authority level that cannot be converted leaves the default value in
                    // place; it does not fail the read.
                    tu.authorityLevel = tu.RSI_AUTHORITY_LEVEL_ToInt(u1901_User.authorityLevel);
                }
                catch
                { }
                tu.reject = u1901_User.rejectThreshold;
                return tu;
            }
            else
                throw new Exception("Impossible de récupérer les données du user");
        }

        /// <summary>
        /// Envoi d'un utilisateur vers le lecteur
        /// </summary>
        public bool SendUserToLecteur(UserInfos User)
        {
            try
            {
                //Modif pour permettre connexions avec seuil rejet faible sans paramètres forcé
                //--> Le lecteur HKIV a un mode d'apprentissage facile qui génère un nouveau gabarit.
                //le niveau de rejet reste le même et cela n'a pas de sens de l'utiliser pour la supervision
                //
                User.reject = 0;
                // Any exception, including one from building the record, is reported as false.
                return (this.CmdPutUserRecord(User.GetRSI_USER_RECORD()) != 0);
            }
            catch
            {
                return false;
            }
        }

        public bool RemoveUser(int ID)
        {
            try
            {
                return (this.CmdRemoveUser(ID.ToString()) == 1);
            }
            catch
            {
                return false;
            }
        }

        private static int carPerLine = 16;

        /// <summary>
        /// Envoi d'un message vers le lecteur affiché pour l'utilisateur
        /// </summary>
        public void DisplayMessageUser(int userID, string msg)
        {
            RSI_DISPLAY_MESSAGE r_message = new RSI_DISPLAY_MESSAGE();
            r_message.userSpecific = 1;
            r_message.pMsg.Set(FormatMessage(msg, ""));
            this.CmdPutDisplayMessage(r_message);
        }

        /// <summary>
        /// Envoi d'un message vers le lecteur pour une durée de TimeSec
        /// si TimeSec =0 alors message affiché uniquement à la connexion
        /// </summary>
        private void DisplayFormattedMessage(string msg, Byte TimeSec)
        {
            RSI_DISPLAY_MESSAGE r_message = new RSI_DISPLAY_MESSAGE();
            // 0: messages will be displayed for all users
            // 1: only the current user will see the message but for all other users
            // another user will be required to display the same message
            r_message.userSpecific = 0;
            // The reader counts in half-seconds: 4 s becomes 8. The byte cast wraps for TimeSec
            // above 127.
            r_message.pUserSpecificUnion.halfsecs = (byte)(TimeSec*2);
            r_message.pMsg.Set(msg);
            this.CmdPutDisplayMessage(r_message);
        }

        private void beepAfterMessage(bool beepOK)
        {
            // BeepInactive silences both the success and the error beeps.
            if (Params.Parametres.BeepInactive) return;
            if (beepOK == true)
            {
                this.CmdBeep((ushort)2, (ushort)1);
            }
            else
            {
                // The 200 ms pause is taken only before the error beep, and it blocks the calling
                // thread.
                System.Threading.Thread.Sleep(200);
                this.CmdBeep((ushort)3, (ushort)4);
            }
        }

        /// <summary>
        /// Envoi d'un message vers le lecteur pour une durée de TimeSec
        /// si TimeSec =0 alors message affiché uniquement à la connexion
        /// </summary>
        public void DisplayMessage(string msg, Byte TimeSec)
        {
            DisplayFormattedMessage(FormatMessage(msg, ""), TimeSec);
        }
        /// <summary>
        /// Envoi d'un message vers le lecteur pour une durée de TimeSec
        /// si TimeSec =0 alors message affiché uniquement à la connexion
        /// </summary>
        public void DisplayMessage(string line1, string line2, Byte TimeSec)
        {
            
            DisplayFormattedMessage(FormatMessage(line1, line2), TimeSec);
            
        }

        /// <summary>
        /// Envoi d'un message vers le lecteur pour une durée infinie
        /// </summary>
        public bool DiplayMessageInfinite(string line1, string line2)
        {
            RSI_DISPLAY_MESSAGE r_message = new RSI_DISPLAY_MESSAGE();
            r_message.userSpecific = 0;
            r_message.pMsg.Set(FormatMessage(line1, line2));
            return (CmdPutDisplayMessage(r_message) != 0);
        }

        DateTime _lastMessageReady = DateTime.Now;
        /// <summary>
        /// Affichage du message prêt (avec heure)
        /// </summary>
        public bool DisplayMessageReady()
        {
            // The time is padded to 11 characters, so line 2 holds six spaces and then "HH:mm",
            // for example "      14:05".
            DisplayMessage(messageReady(),DateTime.Now.ToString("HH:mm").PadLeft(11), 4);
            return true;
        }

        public void checkDisplayMessageReady()
        {
            // Throttles the ready message to at most one every 3000 ms, however often this is
            // called.
            if (DMIDateTime.delayPassedMs(_lastMessageReady, 3000))
            {
                this.DisplayMessageReady();
                _lastMessageReady = DateTime.Now;
            }
        }

        /// <summary>
        /// Envoi d'un message vers le lecteur pour une durée de TimeSec
        /// si TimeSec =0 alors message affiché uniquement à la connexion
        /// </summary>
        public void DisplayMessage_and_beep(string line1, string line2, Byte TimeSec, bool beepOK)
        {
            DisplayMessage(line1, line2, TimeSec);
            beepAfterMessage(beepOK);
        }
        /// <summary>
        /// Envoi d'un message vers le lecteur pour une durée de TimeSec
        /// si TimeSec =0 alors message affiché uniquement à la connexion
        /// </summary>
        public void DisplayMessage_and_beep(string msg, Byte TimeSec, bool beepOK)
        {
            DisplayMessage(msg, TimeSec);
            beepAfterMessage(beepOK);
        }

        /// <summary>
        /// Réveil du lecteur après un mode veille - Mise à l'heure du lecteur
        /// </summary>
        public void ActiveReader()
        {
            this.State = MIVENIX.States.Non_init;
            this.SetDateTime();
            this.OpenBadgeReader();
        }

        /// <summary>
        /// Mise en veille du lecteur - Fermeture du port badge
        /// </summary>
        public void InactiveReader()
        {
            this.State = MIVENIX.States.Non_actif;
            this.CloseBadgeReader();
        }

        /// <summary>
        /// Bloquer le lecteur en envoyant commande de la part du maitre
        /// mettre en place usermessage infini
        /// </summary>
        public bool BlockReader(string MessageWaitL1, string L2)
        {
            // This short-circuits: the wait message is not sent when entering idle mode fails.
            return (this.CmdEnterIdleMode() != 0) && (this.DiplayMessageInfinite(MessageWaitL1, L2));
        }


        /// <summary>
        /// Libérer le lecteur en envoyant commande de la part du maitre
        /// puis affiche un message
        /// </summary>
        public bool UnBlockReader()
        {
            if (this.CmdExitIdleMode() != 0)
            {
                // The ready message is shown whether or not the exit from idle mode succeeded; the
                // return value alone reports the exit.
                return this.DisplayMessageReady();
            }
            this.DisplayMessageReady();
            return false;
        }

        public static string messageReady()
        {
            return "- CONNEXION OK -";
        }

        public static string messageHKControlStopped()
        {
			//Sans espace pour que cela tienne dans la console = 16 cars
            return "PAS DE CONTROLE";
        }

		/// <summary>
		/// Traite le code saisi badge envoyé sur terminal dial up par exemple
		/// </summary>
        private void TreatBadgeIn(string badge)
		{
			badge = DMI.DMIString.DelNoAlphaNum(badge);
            if (OnBadgePass != null)
                OnBadgePass(this, badge);
		}
        protected bool isSerialreaderEndChar(char c)
        {
            // LF, CR, '$' and ETX (3) each end a badge frame.
            return c == '\n' || c == '\r' || c == '$' || c == 3;
        }

        /// <summary>
        /// Traitement asynchone des données réceptionnées par le port badge
        /// Pour Prox par exemple 128 arrivent peut être en 2 fois "1 2 8 $"
        /// </summary>
        string serialBadgeText = "";

		private void getSerialBadgeTextIn(object sender, SerialDataReceivedEventArgs e)
		{
			try
			{
                string badge = "";
                string s = _serialBadge.ReadExisting();
                // Non-alphanumeric characters are ignored. Characters that follow an end character
                // in the same read are discarded because of the break. Text without an end
                // character stays in serialBadgeText until a later read completes it.
                foreach (char c in s)
                {
                    if (isSerialreaderEndChar(c))
                    {
                        badge = serialBadgeText;
                        serialBadgeText = "";
                        break;
                    }
                    if (DMI.DMIString.isAlphaNum(c))
                        serialBadgeText += c;
                }

                // Over 16 characters is reported as an error and not passed to TreatBadgeIn.
                if (badge.Length > 16)
                {
                    DoOnError("Chaine recue sur port badge incorrect " + badge);
                    serialBadgeText = "";
                    badge = "";
                }
                ;
                if (badge != "")
                {
                    TreatBadgeIn(badge);
                }
			}
			catch (Exception ex)
			{
				serialBadgeText = "";
                DoOnError("erreur getSerialBadgeTextIn " + ex.Message);
			}
		}

        protected void PROX_getdataIn(object sender, SerialDataReceivedEventArgs e) 
        {
            try
            {
                string s = _serialBadge.ReadExisting();
                DMI.DMIConsole.WriteLine(s, DMI.DMIConsole.LogLevel.DEBUG);
                foreach (var c in s)
                {
                    if (isSerialreaderEndChar(c))
                    {
                        // The duplicate check runs on the raw text; non-alphanumeric characters
                        // are never appended, so the comparison matches what is reported.
                        if (PROX_checkSameBadgeAgain(_newBadge) == false)
                        {
                            DoOnNewbadgeTimer(DMI.DMIString.DelNoAlphaNum(_newBadge));
                        }
                        _newBadge = "";
                        break;
                    }
                    if (DMI.DMIString.isAlphaNum(c))
                        _newBadge += c;
                }
            }
            catch { }
        }

        private string lastBadge = "";

        private bool PROX_checkSameBadgeAgain(string v_badge)
        {
            bool sameAsLast = false;
            // The same badge seen again within 1000 ms is ignored. lastBadge and the time are
            // refreshed on every frame, so a badge held in front of the reader keeps being
            // suppressed.
            if ((v_badge == lastBadge) && (lastbadgeTime.AddMilliseconds(1000) > (DateTime.Now)))
            {
                sameAsLast = true;
            }

            lastBadge = v_badge;
            lastbadgeTime = DateTime.Now;
            return sameAsLast;
        }

        protected Timer _timerNewBadge = null;

        protected string _newBadge = "";

        protected void DoOnNewbadgeTimer(string vbadgeNum)
        {
            if (_timerNewBadge == null)
            {
                // on attend un temps pour pouvoir tester les datalog
                // avant de lancer une ressource credit debité et savoir si
                // l'utilisateur n'a pas t'déja passé avec le capteur à l'entrée
                _timerNewBadge = new System.Threading.Timer(PROX_newBadge, vbadgeNum, 100, System.Threading.Timeout.Infinite);
            }
        }
        protected void PROX_newBadge(object state)
        {
            String badge = (String)state;
            try
            {
                TreatBadgeIn(badge);
            }
            finally
            {
                // This is cleared in finally so that a throwing OnBadgePass handler cannot block
                // all later badges.
                _timerNewBadge = null;
            }
        }

        /// <summary>
        /// Traitement asynchone des interruptions de réception du badge.
        /// </summary>
		private void getSerialBadgeError(object sender, SerialErrorReceivedEventArgs e)
		{
			try
			{
                // Both buffers are discarded so that a partial frame is not joined to the next
                // badge.
                _serialBadge.DiscardInBuffer();
                _serialBadge.DiscardOutBuffer();
                String s = "Erreur port Com lecture badge ";
                try
                {
                    if (e != null)
                        s += "(" + e.EventType.ToString() + ")";
                }
                catch { }
                DoOnError(s);
			}
			catch (Exception ex)
			{
				serialBadgeText = "";
                DoOnError("erreur getSerialBadgeError " + ex.Message);
			}
		}

        public void InitBadgeReader(int comPort)
        {
            _ComBadge = comPort;
            if (_serialBadge == null)
            {
                _serialBadge = new SerialPort();
                // The receive handler is chosen once, when the port object is created. Changing
                // lecteurIsProx later has no effect until DebugResetComBadge recreates the port.
                if (Params.Parametres.lecteurIsProx)
                    _serialBadgeDataIn = new SerialDataReceivedEventHandler(PROX_getdataIn);
                else
                    _serialBadgeDataIn = new SerialDataReceivedEventHandler(getSerialBadgeTextIn);
                _serialBadge.DataReceived += _serialBadgeDataIn;
                
                _serialBadge.ErrorReceived += new SerialErrorReceivedEventHandler(getSerialBadgeError);

            }
			else if (_serialBadge.IsOpen)
			{
				// A port that is already open is closed before it is renamed and is not reopened
				// here; OpenBadgeReader must be called afterwards.
				_serialBadge.Close();
			}
			_serialBadge.PortName = "COM" + comPort;
        }

        public void OpenBadgeReader()
        {
            if (_serialBadge != null)
            {
                if (!_serialBadge.IsOpen)
                {
                    _serialBadge.Open();
                    new Thread(readSerialBadge) { IsBackground = true }.Start(_serialBadge);
                }
            }
        }

        private SerialDataReceivedEventHandler _serialBadgeDataIn;

        /// <summary>
        /// Mono never raises SerialPort.DataReceived: while the port is open, what arrives is handed
        /// to the same handler.
        /// </summary>
        private void readSerialBadge(object port)
        {
            try
            {
                for (SerialPort serial = (SerialPort)port; serial.IsOpen; Thread.Sleep(20))
                    if (serial.BytesToRead > 0)
                        _serialBadgeDataIn(serial, null);
            }
            catch (InvalidOperationException) { }
        }

        /// <summary>
        /// Retourne true si le com a du etre ouverte via l'appel de
        /// cette fonction pour debug uniquement 
        /// </summary>
        public bool DebugOpenComBadgeIfExistAndClose()
        {
            if (_serialBadge != null)
            {
                if (!_serialBadge.IsOpen)
                {
                    _serialBadge.Open();
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Reset l'objet serial pour débug
        /// </summary>
        public void DebugResetComBadge()
        {
            if (_serialBadge != null)
            {
                if (_serialBadge.IsOpen)
                {
                    try
                    {
                        this.CloseBadgeReader();
                    }
                    catch (Exception ex)
                    {
                        this.DoOnError("CloseBadgeReader : " + ex.Message);
                    }
                    _serialBadge = null;
                    // Runs only when the port was open. The port is recreated and reopened on the
                    // same ComBadge number.
                    InitBadgeReader(_ComBadge);
                    this.OpenBadgeReader();
                }
            }
        }
        public void CloseBadgeReader()
        {
            if (_serialBadge != null)
            {
                if (_serialBadge.IsOpen)
                    _serialBadge.Close();
            }
        }
        /// <summary>
        /// évenement levé lors d'un changement d'état du lecteur (Actif, Inactif, Erreur)
        /// </summary>

        public event EventReaderStateChange OnStateChange;

        /// <summary>
        /// Evenement levé sur une erreur du lecteur
        /// </summary>      
        public event EventOnMsg OnError;

        /// <summary>
        /// Evenement levé sur une information du lecteur qui pourra être afficher dans une ligne de log
        /// </summary>      
        public event EventOnMsg OnLogReceiveText;
        /// <summary>
        /// Evenement levé sur une information du lecteur qui pourra être afficher dans une ligne de log
        /// </summary>
        private void DoOnLogReceiveText(string msg)
        {
            if (OnLogReceiveText != null)
                OnLogReceiveText(msg);
        }

        private void DoOnError(string msgError)
        {
            if (OnError != null)
                OnError(msgError);
        }

        /// <summary>
        /// Evenement levé sur un passage badge en mode serveur
        /// </summary>      
        public event EventBadgePass OnBadgePass;

		public override string ToString()
		{
			string Result = "";
			string strBus = " - Bus non défini";
			if (this.Bus != 255)
			{
				strBus = " - Bus " + this.Bus;
			}
            // The state is left out only for an unconnected reader that is not Non_actif.
            if (this.State != MIVENIX.States.Non_actif & this.GetNetwork() == null)
            {
                Result =  this.Designation + strBus;
            }
            else
            {			
                Result = this.Designation + strBus + " -" + this.State;
            }            

            if (this.GetNetwork() == null) Result += " -Non connecté";
            return Result;
		}

        /// <summary>
        /// Mise en forme d'un message d'affichage sur deux lignes pour le lecteur
        /// </summary>
        ///

        private string FormatMessage(string line1, string line2)
        {
            string str = "";

            // Line 1 is cut or space-padded to exactly carPerLine (16) characters. The result is
            // always 32 characters: 16 for each line.
            for (int i = 0; i < carPerLine; i++)
            {
                if (line1.Length > i)
                    str += line1[i];
                else
                    str += ' ';
            }
            // With no line 2, characters of line 1 beyond 16 flow onto line 2. A 20-character text
            // gives its last 4 characters on the second line, and anything beyond 32 characters is
            // lost. In that case line2 must not be null.
            if (((line2 == null) | (line2 == "")) & line1.Length > carPerLine)
                line2 = line1.Substring(carPerLine, line1.Length - carPerLine);

            string ssline2 = "";

            for (int i = 0; i <  carPerLine; i++)
            {
                if (line2.Length > i)
                    ssline2 += line2[i];
                else
                    ssline2 += ' ';
            }
            // Accents are removed after padding, so the reader receives plain characters.
            return DMI.DMIString.RemoveAccent(str+ssline2);

        }

        public void OpenDoor()
        {
            //Ouvrir
            this.CmdOutputControl(RSI_OUTPUT_STATE.RSI_UNLOCK_FOR_USER_SETTING);
            // When the strike time is managed, a one-shot timer relocks the door after
            // OpenGacheMs. Opening again while the timer is pending restarts the delay.
            if (Params.Parametres.OpenGacheTimeIsGerer())
            {
                if (timerEndOpenDoor == null)
                {
                    timerDelegate = new TimerCallback(EndOpenDoor);
                    timerEndOpenDoor = new Timer(timerDelegate, null, Params.Parametres.OpenGacheMs, -1);
                }
                else
                {
                    timerEndOpenDoor.Change(Params.Parametres.OpenGacheMs, -1);
                }
            }
        }

        private void EndOpenDoor(Object sender)
        {
            try
            {
                // This runs on a thread-pool thread, so a failure is reported through OnError
                // rather than thrown.
                this.CmdOutputControl(RSI_OUTPUT_STATE.RSI_RELOCK_NOW);
            }
            catch
            {
                this.DoOnError("Echec commande 'fermer la gache' (RSI_RELOCK_NOW) ");
            }
        }

        private void CloseDoor(Object sender, System.EventArgs e)
        {
            this.CmdOutputControl(RSI_OUTPUT_STATE.RSI_RELOCK_NOW);
        }

		#region Calibration


        public RSI_CALIBRATION_DATA GetCameraCalibration() 
        {
			if (this.CmdCalibrate() == 0)
            {
                throw new NoResponseException(this);
            }
            RSI_CALIBRATION_DATA calibration = new RSI_CALIBRATION_DATA();
			// Calibration runs on the reader. The data is read back after a fixed 15 s wait,
			// during which the calling thread is blocked.
			System.Threading.Thread.Sleep(15000);
			if (this.CmdGetCalibrationData(calibration) == 0)
			{
				throw new NoResponseException(this);
			}

			return calibration;
        }

        public bool calibrate()
        {
			return (this.CmdCalibrate() != 0);
        }

        #endregion

        /// <summary>
        /// Récupérer l'information d'un lecteur
        /// </summary>
        public string getReaderInfo()
        {
            string s = "";

            RSI_READER_INFO r1901_ReaderInfo = new RSI_READER_INFO();
			
            // Return codes are not checked here, so a reader that does not answer produces a text
            // built from default field values.
            this.CmdGetReaderInfo(r1901_ReaderInfo);

            s += String.Format("Numéro de série {0}", r1901_ReaderInfo.sn);
            s += Environment.NewLine;
            if (r1901_ReaderInfo.memory == RSI_MEMORY_OPTIONS.RSI_MEMORY_128K)
            {
                s += String.Format(" mémoire 128k");
            }
            else if (r1901_ReaderInfo.memory == RSI_MEMORY_OPTIONS.RSI_MEMORY_256K)
            {
                s += String.Format(" mémoire 256k");
            }
            else if (r1901_ReaderInfo.memory == RSI_MEMORY_OPTIONS.RSI_MEMORY_640K)
            {
                s += String.Format(" mémoire 640k");
            }
			s += Environment.NewLine + " Nombre d'empreintes : " +  r1901_ReaderInfo.usersEnrolled;
            RSI_SETUP_DATA r1901_SetupData = new RSI_SETUP_DATA();
            this.CmdGetSetup(r1901_SetupData);
			s += Environment.NewLine + " Seuil de rejet : " + r1901_SetupData.threshold;
			s += Environment.NewLine + " Longueur code  : " + r1901_SetupData.idLength;
            return s;
        }
#region Reponse
        /// <summary>
        /// Retourne true si le lecteur répond 
        /// </summary>
        public bool ReponseOK()
        {
            // This uses the same mapping as CheckResponse: Reponse_OK means the reader
            // answered.
            return this.State == MIVENIX.States.Reponse_OK;
        }
        #endregion
	}

	#region SerialNetwork

	/// <summary>
	/// Permet d'utiliser un port serie en simule le comportement du port ethernet
	/// </summary>
	public class SerialNetwork
	{
		CRsiNetwork _Network;
		CRsiComSerial _Serial;
		int _comNum;
		List<CRsiReader> _readers = new List<CRsiReader>();

		/// <summary>
		/// Constructeur
		/// </summary>
		public SerialNetwork(int v_comNum)
		{
			_comNum = v_comNum;
			_Serial = new CRsiComSerial();
			_Network = new CRsiNetwork();
			_Serial.Create((uint)v_comNum);
			_Network.SetCom(_Serial);
			_Network.SetNetworkName("Com" + v_comNum);

			_Serial.SetRxTimeout(TimeOutms.DefautSerial);
		}


		/// <summary>
		/// Temps de réponse
		/// </summary>
		public void SetRxTimeout(uint timeoutms)
		{
            this._Serial.SetRxTimeout(timeoutms);
		}

		/// <summary>
		/// Numero du port Com
		/// </summary>
		public int comNum 
        {
            get
            {
                return _comNum;
            }
        }
		/// <summary>
		/// rajoute un lecteur au réseau serie
		/// </summary>
		public void Attach(CRsiReader aReader)
		{
			this._Network.Attach(aReader);
			_readers.Add(aReader);
		}

        public void Detach(CRsiReader aReader)
        {
			this._Network.Detach(aReader);
			_readers.Remove(aReader);
        }

        public void DetachReaders()
        {
            foreach (CRsiReader r in _readers)
            {
                this._Network.Detach(r);
            }
        }
		public void Dispose()
		{
			if (_Network != null)
			{
				// The com handle is detached from the network before either object is disposed.
				_Network.SetCom((CRsiComHandle)null);
				_Network.Dispose();
				_Network = null;
			}
			if (_Serial != null)
			{
				_Serial.Dispose();
				_Serial = null;
			}
		}
		/// <summary>
		/// Retourne le nombre de lecteurs connectés
		/// </summary>
		public int GetCountReadersConnected()
		{
			//Attention peut retourner -1 s'il pas pu se connecter
			return (int)this._Network.GetNumUnits();
		}
	}
	#endregion SerialNetwork

    #region CompteurHandKey


    public class CompteurHandkey : MIVENIX.Periph
    {
        const int ReadTimeOutMs = 1000;

        private int _comPort;
        internal SerialPort _serial;

        DateTime StartTime;
        bool IsStartTimeEnd = false;
        
        public void Start()
        {
            OpenCom();
            IsStartTimeEnd = false;
            StartTime = DateTime.Now;
            // "0SZ" is exempt from the startup delay in SendMessage, so it is the only frame sent
            // right after Start.
            SendMessage("0SZ");
        }

        public void Stop()
        {
            CloseCom();
        }

        public int ComPort
        {
            get
            {
                return _comPort;
            }
            set
            {
                _comPort = value;
            }
        }

        public override string ToString()
        {
            return "Compteur com" + _comPort;
        }
        public CompteurHandkey(int vcomPort)
        {
            if (_serial != null)
            {
                CloseCom();
            }
            _comPort = vcomPort;
            
        } 
        public void OpenCom()
        {
            if (_serial == null)
            {
                _serial = new SerialPort();
                _serial.BaudRate = 1200;

                _serial.PortName = "COM" + _comPort;
                _serial.ReadTimeout = 60000;
                _serial.WriteTimeout = 60000;
            }
            else if (_serial.PortName != "COM" + _comPort)
            {
                CloseCom();

                _serial.PortName = "COM" + _comPort;
            }
            if (!_serial.IsOpen)
            {
                _serial.Open();
            }
        }

        public void CloseCom()
        {
            // Before OpenCom, _serial is null and there is nothing to close.
            if (_serial != null && _serial.IsOpen)
            {
                _serial.Close();
            }
        }

        public void SendCount(int count)
        {
            if (base.state != MIVENIX.States.Non_Reponse)
                SendMessage("0C" + count.ToString().PadLeft(4, '0'));
        }

        private bool SendMessage(string s)
        {
            if (base.state == MIVENIX.States.Non_Reponse)
                return false;

            if (s != "0SZ")
            {
                if (!IsStartTimeEnd)    
                    IsStartTimeEnd = (DateTime.Now.Ticks - StartTime.Ticks) > 50000000;
                if (!IsStartTimeEnd)
                    return false;
            }
            int iresponse;
            try
            {
                OpenCom();
                // Each frame is STX, the text, then ETX; "0C0042", for example, goes out as 0x02
                // "0C0042" 0x03.
                _serial.Write('\u0002' + s + '\u0003');
                // This overrides the 60000 ms set in OpenCom, so each acknowledgement is waited
                // for at most ReadTimeOutMs (1 s).
                _serial.ReadTimeout = ReadTimeOutMs;
                iresponse = _serial.ReadByte();

                // Only the single byte 5 counts as an acknowledgement. Any other byte, or a read
                // timeout, sets Non_Reponse. While the state is Non_Reponse, SendMessage
                // and SendCount send nothing, and no method of this class moves the state out of
                // it.
                if (iresponse != 5)
                {
                    base.state = MIVENIX.States.Non_Reponse;
                    return false;
                }
                else
                {
                    base.state = MIVENIX.States.Reponse_OK;
                    return true;
                }
            }
            catch (Exception )
            {
                try
                {
                    base.state = MIVENIX.States.Non_Reponse;
                }
                catch { }
                return false;
            }
        }
    }
    #endregion
}
