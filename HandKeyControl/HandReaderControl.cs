/*
 * Manages hand readers spread over serial ports. It polls them on a WinForms timer and turns their
 * datalog entries and badge reads into access checks, template propagation, passage counts and
 * messages. ConnectReader registers a reader: it finds or creates one SerialNetwork per com port,
 * attaches active readers and hooks their error, log, state and badge events. StartPolling purges
 * each reader's datalog, can push all users, opens badge ports, starts the counters and enables
 * the timer. Each tick then scans readers under a shared static lock, and badge events take the
 * same lock. Results leave as OnMsg text and the other events, and reader displays are mirrored
 * onto an optional extra display.
 */
using System;
using MIVENIX;
using System.Collections.Generic;
using System.Collections;
using System.Windows.Forms;
using MiscUtil.Threading;
using RecogSys.RdrAccess;


namespace HandKeyControl
{
    /// <summary>
    /// One instance is expected per application. The lock it uses is static and is recreated by
    /// each constructor, so several instances would share whichever lock was built last.
    /// </summary>
    public class HandReaderControl
    {
        /// <summary>
        /// Raised by NewTemplate with the source reader, before the user is sent to the other
        /// readers.
        /// </summary>
        public delegate void EventUserChange(DMIHandReader r, UserInfos user);
	    public event EventUserChange OnNewTemplate;

        /// <summary>
        /// Raised by RemoveUser after the deletion has been pushed to the other responding readers.
        /// It carries the reader whose datalog reported it.
        /// </summary>
        public delegate void EventUserRemoved(DMIHandReader r, int userID);
	    public event EventUserRemoved OnUserRemoved;

	    /// <summary>
	    /// Forwarded from each connected reader's OnStateChange by ReaderStateChange, with the
	    /// state the reader had before.
	    /// </summary>
	    public event DMIHandReader.EventReaderStateChange OnReaderStateChange;

        /// <summary>
        /// Raised when a technical badge flips a reader's AccesChecked or CreditChecked flag, so a
        /// UI can refresh that reader.
        /// </summary>
        public delegate void EventReaderPropertyChange(DMIHandReader r);
	    public event EventReaderPropertyChange OnReaderPropertyChange;

        /// <summary>
        /// Every text message goes through this event. Errors, debug traces, datalog and status
        /// lines carry the prefixes added by the helpers in the Display Interface region.
        /// </summary>
        public event EventMsg OnMsg;

        /// <summary>
        /// Carries the passage count of the current meal. The reader argument is null when the
        /// count comes from DisplayCountPassage.
        /// </summary>
        public delegate void EventCountPassage(int count, DMIHandReader r);
        public event EventCountPassage OnCountPassage;

        /// <summary>
        /// Holds at most one SerialNetwork per com number. getSerialNetwork fills it on demand, and
        /// every reader on the same port shares that network's receive timeout.
        /// </summary>
        private  List<SerialNetwork> _serialNetworks = new List<SerialNetwork>();
        /// <summary>
        /// Holds one CompteurHandkey per com number listed in Params.Parametres.Compteurs. They are
        /// created in the constructor, started by StartPolling and fed by DisplayCountPassage.
        /// </summary>
        private ArrayList Compteurs = new ArrayList();
        public static HandReaderControl Control;


        /// <summary>
        /// Serialises each reader's status scan against badge handling, so a badge pass and a scan
        /// step do not use the shared checker and serial link at once. Other entry points, such as
        /// StartPolling and SynchroLecteurs, do not take it.
        /// </summary>
        private static SyncLock synchLock;
        /// <summary>
        /// This is read only once, in the constructor, so a later change of the parameter does not
        /// alter the running timer's interval.
        /// </summary>
        private int TimerPollms
        {
            get { return Params.Parametres.TimerPollms; }
        }
        /// <summary>
        /// Holds every registered reader, active or not. GetReaders hands out this same list, so
        /// changes a caller makes to it affect the controller.
        /// </summary>
        private ArrayList _readers;
        private CheckAccesHandkey _CheckAcces;
        /// <summary>
        /// A Windows Forms timer raises Tick on the UI thread. Polling, datalog handling and
        /// everything they call therefore run there.
        /// </summary>
        private Timer _timerPoll;
        private bool SynchroDoneOnStart=false;
        /// <summary>
        /// Set once StartProcess has pushed all users to the readers. Later StartProcess calls then
        /// skip that push.
        /// </summary>
        private bool LoadlecteurDoneOnStart = false;
        /// <summary>
        /// When true, the startup purge empties the readers' datalogs without handling the
        /// enrolments and deletions found in them.
        /// </summary>
        public bool NotTreatDatalogOnStart = false;
        /// <summary>
        /// When set, live good-pass entries go to testReader, which opens the door and shows the
        /// user number with no access check.
        /// </summary>
        public bool TEST = false;

       /// <summary>
       /// Params.Parametres and DataHK.Data must already be loaded, because the lock timeout, poll
       /// interval, counter list and checker data come from them. The timer starts disabled, and
       /// only StartPolling or RestartPolling turns it on.
       /// </summary>
       public HandReaderControl()
        {
            synchLock = new SyncLock(Params.Parametres.LockTimeOutMs);
            _readers = new ArrayList();
            _CheckAcces = new CheckAccesHandkey(DataHK.Data.DataOCS);
 
            _timerPoll = new System.Windows.Forms.Timer();
            _timerPoll.Interval = this.TimerPollms;
            _timerPoll.Enabled = false;
            _timerPoll.Tick += new EventHandler(timerPoll_Tick);
            CompteurHandkey compt;
            foreach (int ComNum in Params.Parametres.Compteurs)
            {
                compt = new CompteurHandkey(ComNum);
                compt.OnStateChange += new EventHandler<StateChangeEventArgs>(CompteurCuisine_OnStateChange);
                Compteurs.Add(compt);
            }
        }

       /// <summary>
       /// The parameter hides the field of the same name. The loop walks the caller's list while
       /// ConnectReader appends each reader to the field.
       /// </summary>
       public void connectReaders(ArrayList _readers)
        {
            foreach (DMIHandReader r in _readers)
            {
                ConnectReader(r);
            }
        }

        /// <summary>
        /// Returns the network for the reader's port, and never null when no exception occurs. A
        /// ComNum of 0 falls back to Params.Parametres.comport. For example, readers with ComNum 3,
        /// and a reader with ComNum 0 when comport is 3, all get the same network. An unknown port
        /// creates a network and registers it.
        /// </summary>
        private SerialNetwork getSerialNetwork(DMIHandReader r)
        {
            SerialNetwork network = null;
            if (r.ComNum != 0)
            {
                foreach (SerialNetwork n in _serialNetworks)
                {
                    if (n.comNum == r.ComNum)
                    {
                        network = n;
                        break;
                    }
                }
                if (network == null)
                {
                    network = new SerialNetwork(r.ComNum);
                    _serialNetworks.Add(network);
                }
            }
            else
            {
                 foreach (SerialNetwork n in _serialNetworks)
                {
                    if (n.comNum == Params.Parametres.comport)
                    {
                        network = n;
                        break;
                    }
                }
                 if (network == null)
                 {
                     network = new SerialNetwork(Params.Parametres.comport);
                     _serialNetworks.Add(network);
                 }
            }
                   
            return network;
        }


        /// <summary>
        /// Prepares a reader and adds it to _readers. The handlers are subscribed and the reader is
        /// appended again on each call, so a reader should be connected once. A failure to start
        /// the badge reader is reported, but the hand reader is still registered.
        /// </summary>
        public void ConnectReader(DMIHandReader r)
        {
            SerialNetwork network = getSerialNetwork(r);

            // State is set before the handlers are hooked, so this change does not reach
            // ReaderStateChange.
            if (r.IsActif==false)
                r.State = States.Non_actif;

            r.SetAddress(r.Bus);
            r.SetName(r.GetName());
            r.OnError += new DMIHandReader.EventOnMsg(this.DoOnError);
            r.OnLogReceiveText += new DMIHandReader.EventOnMsg(this.DoOnMsgDebug);
            r.OnStateChange += new DMIHandReader.EventReaderStateChange(this.ReaderStateChange);

            // Inactive readers stay off the network until ActiveReader attaches them.
            if (r.IsActif && network != null) 
                network.Attach(r);

            try
            {
                // A ComBadge of 0 means the reader has no badge reader. Only readers with one get
                // the OnBadgePass handler.
                if (r.ComBadge != 0)
                {
                    r.InitBadgeReader(r.ComBadge);
                    r.OnBadgePass += new DMIHandReader.EventBadgePass(this.TreatBadgeIn);
                }
            }
            catch (Exception error)
            {
                this.DoOnError("Impossible de se connecter au lecteur de badge " + error.Message);
            }

            _readers.Add(r);
        }

        /// <summary>
        /// Builds a reader from configuration values and registers it through the other overload.
        /// The BusID is narrowed to a byte for the address.
        /// </summary>
        public DMIHandReader ConnectReader(int comNum, string name, int BusID, int comBadge, int vlecteurID, bool Actif)
        {
            DMIHandReader r = new DMIHandReader();
            if (Actif == false)
                r.State = States.Non_actif;

            r.SetAddress( (byte)BusID);
            r.SetName (name);
            r.LecteurID = vlecteurID;
            r.ComNum = comNum;
            r.ComBadge = comBadge;

            ConnectReader(r);

            return r;
        }

        /// <summary>
        /// Failures from detaching are ignored, so the handlers are always removed and the reader
        /// always leaves the list. Removing with a new delegate works because delegates compare by
        /// target and method.
        /// </summary>
        public void RemoveReader(DMIHandReader r)
        {
            try
            {
                getSerialNetwork(r).Detach(r);
            }
            catch
            {}
            r.OnError -= new DMIHandReader.EventOnMsg(this.DoOnError);
            r.OnLogReceiveText -= new DMIHandReader.EventOnMsg(this.DoOnMsgDebug);
            r.OnStateChange -= new DMIHandReader.EventReaderStateChange(this.ReaderStateChange);
            r.OnBadgePass -= new DMIHandReader.EventBadgePass(this.TreatBadgeIn);
            _readers.Remove(r);
        }

        /// <summary>
        /// Linear search that returns the first reader with that LecteurID, or null when none
        /// matches.
        /// </summary>
        public DMIHandReader GetReader(int LecteurID)
        {
            foreach (DMIHandReader r in _readers)
                if (r.LecteurID == LecteurID) return r;
            return null;
        }

        public ArrayList GetReaders()
        {
            return _readers;
        }

        /// <summary>
        /// Returns a new list on each call, holding the readers whose State is not Non_actif.
        /// Callers can iterate it while states change. The filter tests State, not IsActif.
        /// </summary>
        private ArrayList GetReadersActif()
        {
           ArrayList readers = new ArrayList();
           foreach(DMIHandReader r in _readers)
               if (r.State != States.Non_actif)
                   readers.Add(r);
           return readers;
        }

        /// <summary>
        /// Each network is detached and disposed in its own try, so one failing port does not stop
        /// the others. Every reader is then disposed. Reader ID 0 in the final call bypasses the
        /// extra display's reader filter, and delay 0 makes "Hors service" a lasting message.
        /// </summary>
        public void ReleaseRessources()
        {
            foreach (SerialNetwork network in _serialNetworks)
            {
                try
                {
                    this.DoOnMsgDebug("release ressource " + network.ToString());
                    network.DetachReaders();
                    network.Dispose();
                    this.DoOnMsgDebug("fin ReleaseRessources ressource " + network.ToString());
                }
                catch
                {}
            }
            foreach (DMIHandReader r in _readers)
                r.Dispose();
            afficheurPosDisplay(0, "   Hors service","", 0);
        }

        /// <summary>
        /// Each active reader is reset on its own, and an error is reported without stopping the
        /// loop.
        /// </summary>
        public void debugResetComBadge()
        {
            foreach (DMIHandReader r in GetReadersActif())
           {
                try
                {
                    r.DebugResetComBadge();
                }
                catch (Exception error)
                {
                    this.DoOnError(error.Message);
                }
           }
        }

        /// <summary>
        /// Activation calls the reader's ActiveReader and, if the reader has no network yet,
        /// attaches it to its port's network. Deactivation only calls InactiveReader and leaves the
        /// network attachment as it is. Nothing happens when the reader is already in the requested
        /// state.
        /// </summary>
        public void ActiveReader(DMIHandReader r, bool Active)
        {
            if (Active)
            {
                if (!r.IsActif)
                {
                    r.ActiveReader();
                    if (r.GetNetwork() == null)
                    {
                        getSerialNetwork(r).Attach(r);
                    }
                }
            }
            else
            {
                if (r.IsActif)
                    r.InactiveReader();
            }
        }

        #region Display Interface
        /// <summary>
        /// The helpers in this region do nothing when OnMsg has no subscriber, so messages raised
        /// with no listener are lost.
        /// </summary>
        private void displayDataLog(string val)
        {
            if (this.OnMsg != null) this.OnMsg("-Datalog : " + val, MessageType.datalog);
        }

        private void displayStatus(RSI_STATUS val)
        {
            if (this.OnMsg != null) this.OnMsg("-STATUT : " + val.ToString(), MessageType.status);
        }

        private void displayStatus(string val)
        {   
            if (OnMsg != null) OnMsg("-STATUT : " + val, MessageType.status);
        }

        private void DoOnMessage(string val, MessageType msgType)
        {
            if (this.OnMsg != null) this.OnMsg(val, msgType) ;
        }

        /// <summary>
        /// A null reader is accepted and turned into the prefix "Aucun lecteur : ".
        /// CheckNumAllowed_test relies on this when it runs without a reader.
        /// </summary>
        private void DoOnMessage(DMIHandReader r, string val, MessageType msgType)
        {
            if (r == null)
            {
                DoOnMessage("Aucun lecteur : " + val, msgType);
                return;
            }
            DoOnMessage(r.GetName() + " : " + val, msgType);
        }

        /// <summary>
        /// Unlike DoOnMessage, this overload reads r.GetName() directly and needs a non-null
        /// reader.
        /// </summary>
        private void DoOnError(DMIHandReader r, string val)
        {
            DoOnError(r.GetName() + " : " + val);
        }

        private void DoOnError(string val)
        {
            if (this.OnMsg != null) this.OnMsg("-ERREUR : " + val, MessageType.error);
        }

        private void DoOnMsgDebug(string val)
        {
            if (this.OnMsg != null) this.OnMsg("-TEST : " + val, MessageType.debug);
        }

        /// <summary>
        /// Count events without a subscriber are dropped.
        /// </summary>
        private void DoOnCountPassage(int count, DMIHandReader R)
        {
            if (this.OnCountPassage != null) this.OnCountPassage(count, R);
        }

        private void ReaderStateChange(DMIHandReader r, MIVENIX.States OldState)
        {
            // State transitions into or out of Non_actif attach or detach the reader before
            // listeners are told.
            if (OldState == States.Non_actif && r.IsActif)
                ActiveReader(r, true);
            else if (OldState != States.Non_actif && r.IsActif==false)
                ActiveReader(r, false);

            // Listeners run after the reader's new state is already in place and receive only the
            // previous state.
            if (this.OnReaderStateChange != null)
                this.OnReaderStateChange(r, OldState);
        }

        private void DoOnReaderPropertyChange(DMIHandReader R)
        {
            if (this.OnReaderPropertyChange != null)
                this.OnReaderPropertyChange(R);
        }

        public void TestEvent(string val)
        {
            if (OnMsg != null) OnMsg(val, MessageType.info);
        }

        #endregion

        /// <summary>
        /// Scans each active reader once per tick. A responding reader is marked Reponse_OK. If it
        /// reports waiting datalog entries, exactly one entry is loaded and handled per scan, and
        /// the rest wait for later ticks. A failed status marks the reader Non_Reponse. Errors are
        /// caught per reader, so one reader cannot stop the scan of the next.
        /// </summary>
        public void GetReadersStatus()
        {
            try
            {

                foreach (DMIHandReader Reader in this.GetReadersActif())
                {
                    try
                    {
                        // The lock is taken per reader, not per scan, so a badge event can be
                        // handled between two readers of the same scan.
                        using (LockToken token = synchLock.Lock())
                        {
                            // The scan skips silent readers unless ScanLecteurNoResponse is set.
                            // Once a reader drops to Non_Reponse, it can then only come back
                            // through ResetNoReponse.
                            if (Reader.State == MIVENIX.States.Non_Reponse & !Params.Parametres.ScanLecteurNoResponse)
                                continue;
                            RSI_STATUS status = new RSI_STATUS();
                            // The short status timeout applies to the whole network, so every
                            // reader on that port shares it. The finally restores the default even
                            // when CmdGetStatus throws.
                            getSerialNetwork(Reader).SetRxTimeout(TimeOutms.GetStatus);

                            bool OK = false;
                            try
                            {
                                OK = Reader.CmdGetStatus(status);
                            }
                            finally
                            {
                                getSerialNetwork(Reader).SetRxTimeout(TimeOutms.DefautSerial);
                            }

                            if (OK)
                            {
                                // A reader returning to Reponse_OK gets its clock reset.
                                // IsNowDatalog compares log timestamps against the PC clock, so
                                // drift would make good passes look stale.
                                if (Reader.State != MIVENIX.States.Reponse_OK)
                                {
                                    Reader.State = MIVENIX.States.Reponse_OK;
                                    Reader.SetDateTime();
                                }
                                if (status.dlog_rdy > 0)
                                {
                                    Reader.loadDataLog();
                                    // Called with SaveEnroll and savePassage set and SavingPurge
                                    // cleared. Enrolments and deletions are kept, and good passes
                                    // are checked live against the PC clock.
                                    TreatReaderDataLog(Reader, true, true,false);
                                }
                            }
                            else
                            {
                                if (Reader.State != MIVENIX.States.Non_Reponse )
                                {
                                    Reader.State = MIVENIX.States.Non_Reponse; 
                                }
                            }
                        }
                    }
                    catch (Exception error)
                    {
                        // Errors are reported only for a reader that was Reponse_OK. A reader
                        // already silent or never initialised fails without a message.
                        if (Reader.State == MIVENIX.States.Reponse_OK)
                            DoOnError("ERREUR LOCK lors Scan du lecteur " + Reader.Designation + " (" + error.Message + ")");
                    }
                }
            }
            catch (Exception error)
            {
                DoOnError(error.Message);
            }
        }

        /// <summary>
        /// The timer is off during the scan, so a scan longer than the interval does not queue more
        /// ticks. It is turned back on once the scan returns.
        /// </summary>
        private void timerPoll_Tick(object sender, EventArgs e)
        {
            _timerPoll.Enabled = false;
            GetReadersStatus();
            _timerPoll.Enabled = true;
        }

        /// <summary>
        /// The order of the startup sequence matters. Readers are first probed with the short
        /// timeout so ReponseOK is current. Their datalogs are then purged before clocks are set
        /// and the ready message shown. Counters are started and the count displayed last, and
        /// polling starts only after that. The reader list is a snapshot taken on entry.
        /// </summary>
        public void StartPolling()
        {
            ArrayList Readers = GetReadersActif();
            DoOnMessage("Initialisation en cours ...", MessageType.info);
            CheckLecteursResponse();
            foreach (DMIHandReader Reader in Readers)
            {
                if (Reader.ReponseOK())
                    Reader.DiplayMessageInfinite("Initialisation..","");
            }

            // ON lance la purge des datalog
            StartProcess();

            foreach (DMIHandReader Reader in Readers)
            {
               if (Reader.ReponseOK()) Reader.SetDateTime(); 
            }
            DoOnMessage("Fin de l'initialisation", MessageType.info);

            foreach (DMIHandReader Reader in Readers)
            {
                if (Reader.ReponseOK())
                    DisplayMessageReady(Reader);
                // Each reader opens its badge port inside its own try, so one failure does not
                // stop the others.
                try
                {
                    Reader.OpenBadgeReader();
                    
                }
                catch (Exception error)
                {
                    DoOnError("Impossible d'ouvrir le port com du lecteur de badge :" + error.Message);
                }
            }
            foreach (CompteurHandkey compteur in this.Compteurs)
            {
                // A counter that fails to start is reported, and the remaining counters are still
                // started.
                try
                {
                    compteur.Start();
                DoOnMessage("Compteur : " + compteur.ComPort + " connecté", MessageType.info);
                }
                catch
                {
                    DoOnError("Impossible d'initialiser le compteur cuisine " + compteur.ToString());
                }
            }
            this.DisplayCountPassage();
            _timerPoll.Enabled = true;
        }

        /// <summary>
        /// Turns polling back on and reopens the badge ports of active readers, undoing
        /// StopPolling. It does not repeat the purge or the user push of StartPolling.
        /// </summary>
        public void RestartPolling()
        {
            _timerPoll.Enabled = true;
            foreach (DMIHandReader r in GetReadersActif())
            {
                try
                {
                    r.OpenBadgeReader();
                }
                catch (Exception error)
                {
                    DoOnError("-ERREUR : connection au lecteur de badge impossible : " + error.Message);
                }
            }
        }
        
        /// <summary>
        /// Stops both polling and badge input by closing the badge ports of active readers.
        /// </summary>
        public void StopPolling()
        {
            _timerPoll.Enabled = false;
            foreach (DMIHandReader r in GetReadersActif())
            {
                r.CloseBadgeReader();
            }
        }

        public bool IsPolling()
        {
            return _timerPoll.Enabled;
        }

        /// <summary>
        /// The cast narrows to int, and val == num rejects any number changed by it, so GetUser is
        /// not called for such a number. Any exception from the user lookup, for example for an
        /// unknown user, makes the number non-admin.
        /// </summary>
        private bool IsAdmin(long num)
        {
            int val = (int)num;
            try
            {
                return val == num && UserInfos.GetUser(val).IsAdmin;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Handles the entry last loaded into r.Datalog. SaveEnroll enables enrolment and deletion
        /// handling. savePassage checks live good passes, and SavingPurge records stored passes.
        /// The scan passes true, true, false. The purge passes SaveEnroll, false, savePurge. A good
        /// pass with both passage flags false is ignored, while score entries are stored whatever
        /// the flags.
        /// </summary>
        private void TreatReaderDataLog(DMIHandReader r, bool SaveEnroll, bool savePassage, bool SavingPurge)
        {
            int num = 0;
            switch (r.Datalog.format)
            {
                case RSI_DATALOG_FORMAT.fgb8_dlog_good_pass:
                    {
                        // Purge path: the passage is recorded with the datalog's own timestamp
                        // through SavePassageDone. The door is not opened and nothing is shown on
                        // the reader. Admin numbers are not recorded.
                        if (SavingPurge)
                        {
                            num = int.Parse(r.Datalog.pOperand.GetID());
                            if (IsAdmin(int.Parse(num.ToString())) == false)
                                _CheckAcces.SavePassageDone(num.ToString(), RSI_DATALOG_DMI.ToDateTime(r.Datalog), r.LecteurID);

                            if (_CheckAcces.CodeRetour == codeAcces.Passage_Autorise)
                                DoOnMessage(r, " Passage enregistré : " + _CheckAcces._userInfos.GetFullUserInfos(), MessageType.badge);
                            else
                                DoOnMessage(r, _CheckAcces._userInfos.GetUserDisplay() + " : " + _CheckAcces.GetMessage(), MessageType.badge);

                            break;

                        }
                        else if (savePassage)
                        {
                            // Live path: the user number comes from the datalog operand, and
                            // int.Parse throws if it is not numeric.
                            num = int.Parse(r.Datalog.pOperand.GetID());
                            if (TEST)
                            {
                                this.testReader(r, "num " + num.ToString());
                                break;
                            }

                            // An entry is accepted if it is recent enough for IsNowDatalog or
                            // comes from an admin. The access check runs only when access control
                            // is globally on and the reader is not NoControl. The user's data is
                            // then read back from the reader so any template change reaches the
                            // store and the other readers.
                            if (IsNowDatalog(r.Datalog) || IsAdmin(num))
                            {
                                if (Params.Parametres.ControlerAcces & !r.NoControl)
                                    CheckNumAllowed(r, num.ToString(), false);
                                else
                                    this.DoOnMessage("Passage sans contrôle du user " + num.ToString(), MessageType.info);

                                UserInfos User;
                                try
                                {
                                    User = r.GetUser(num);
                                    NewTemplate(r, User, false);
                                    if (Params.Parametres.SaveUserScore)
                                    {
                                        try
                                        {
                                            // Saving the score is inside the user try, so a
                                            // failing GetUser skips it.
                                            this.UserScore(r.GetLastScore(), HandAcces.OK);
                                        }
                                        catch ( Exception error)
                                        {
                                            this.DoOnError("Erreur enregistrement Score " + error.Message);
                                        }
                                    }
                                }
                                catch
                                {
                                    this.DoOnError("Impossible de récupérer les paramètres du User " + num.ToString());
                                }
                            }
                            else
                            {

                                // A stale entry is only logged and shown on the reader for 3 s
                                // with the failure beep. The reader clock is then reset so the
                                // next pass compares correctly.
                                DoOnMessage("User " + num.ToString() + 
                                    " (DataLog : " + RSI_DATALOG_DMI.ToString(r.Datalog) + 
                                    " - Temps PC :" + (DateTime.Now).ToString("HH:mm:ss") + 
                                    ") : passage non pris en compte (temps dépassé)", MessageType.info);
                                DisplayMessage_and_beep(r, "Non pris en compte", "delai depasse", 3, false);
                                r.SetDateTime();
                            }
                            break;
                        }
                    }
                    break;

                // Rejected and locked-out hands are only scored and do not go through the access
                // check. The try here catches errors from GetLastScore, because UserScore swallows
                // its own.
                case RSI_DATALOG_FORMAT.fgb8_dlog_insuffficient_score:
                    {
                        try
                        {
                            this.UserScore(r.GetLastScore(), HandAcces.Denied);
                        }
                        catch ( Exception error)
                        {
                            this.DoOnError("Erreur enregistrement Score " + error.Message);
                        }
                        break;
                    }
                case RSI_DATALOG_FORMAT.fgb8_dlog_lockouted_fgp:
                    {
                        try
                        {
                            this.UserScore(r.GetLastScore(), HandAcces.HandLocked);
                        }
                        catch ( Exception error)
                        {
                            this.DoOnError("Erreur enregistrement Score " + error.Message);
                        }
                        break;
                    }
                // Enrolments and deletions are acted on only when SaveEnroll is set. Otherwise
                // they are consumed from the datalog and lost.
                case RSI_DATALOG_FORMAT.fgb8_dlog_enrolled_fgp:
                    {
                        if (SaveEnroll)
                        {
                            EnrollUser(r);
                            break;
                        }
                        break;
                    }
                case RSI_DATALOG_FORMAT.fgb8_dlog_deleted_fgp:
                    {
                        if (SaveEnroll)
                            RemoveUser(r);
                        break;
                    }
                default:
                    break;
            }
            return;
        }

        /// <summary>
        /// Builds the reader's second line from the checker's current user. Callers pass that same
        /// object as u. Example with DisplaySolde on, non-forfait user and solde 12.5: creditRepas
        /// 0 gives "Solde : 12.50 E", and creditRepas 3 gives "Solde:12.50E =3". The space appears
        /// only when solde is below 100. Number separators follow the current culture. Otherwise it
        /// returns "Passage autorise".
        /// </summary>
        private string Get2NdLineToDisplay(UserInfos u)
        {
            string result = "";
            if (Params.Parametres.DisplaySolde && u.IsForfait!=1)
            {
                if (u.creditRepas <= 0)
                    result = "Solde : " + _CheckAcces._userInfos.solde.ToString("#,##0.00") + " E";
                else
                {
                    result = "Solde:" + _CheckAcces._userInfos.solde.ToString("#,##0.00") + "E";
                    if (_CheckAcces._userInfos.solde < 100)
                        result += " ";
                    result += "=" + _CheckAcces._userInfos.creditRepas;

                }
            }
            if (result=="")
                return "Passage autorise";
            else
                return result;

        }
        /// <summary>
        /// Opens the door and shows the message for 4 s with the success beep, with no check of the
        /// user.
        /// </summary>
        private void testReader(DMIHandReader Reader, string msg)
        {
            Reader.OpenDoor();
            DisplayMessage_and_beep(Reader, msg, 4, true);
            this.DoOnMessage(Reader, "TEST :" + msg, MessageType.info);
        }

        /// <summary>
        /// Checks a user number or badge text and drives the reader. Text that does not parse as a
        /// long leaves userNum at -1 and is checked as a non-admin. The admin branch runs only
        /// after a successful parse, so long.Parse cannot fail there.
        /// </summary>
        private void CheckNumAllowed(DMIHandReader Reader, string vNum, bool isbadge)
        {
            long userNum = -1;
            try { userNum = long.Parse(vNum); }
            catch { }
            
            if (userNum == -1 || !IsAdmin(userNum))
            {
                // _CheckAcces is shared by all readers, so each call first copies in this reader's
                // access and credit flags. Without this, the flags of the last reader checked
                // would apply.
                _CheckAcces.NotCheckAcces = !Reader.AccesChecked;
                _CheckAcces.NotCheckDroit = !Reader.CreditChecked;
                _CheckAcces.CheckPass(vNum, Reader.LecteurID, isbadge, DateTime.Now);
                if (_CheckAcces.CodeRetour == codeAcces.Passage_Autorise)
                {
                    // A badge accepted while the hand reader is not responding is not sent to it:
                    // no door opening and no display. The passage is still counted and logged.
                    if (isbadge && Reader.State != States.Reponse_OK)
                        DoOnMessage(Reader, " Passage d'un badge, le lecteur n'est pas connecté. Pas d'envoi de commandes au lecteur Handkey", MessageType.badge);
                    else
                    {
                        Reader.OpenDoor();
                        DisplayMessage_and_beep(Reader,_CheckAcces._userInfos.GetUserDisplay(),
                            Get2NdLineToDisplay(_CheckAcces._userInfos),
                            2, true);
                    }
                    // Three counts move together: the reader's own, the cached meal count, and the
                    // external counters through DisplayCountPassage.
                    Reader.CountPassage += 1;
                    _countPassageOfCurrentRepas += 1;
                    DisplayCountPassage();
                    DoOnMessage(Reader, " Passage autorisé : " + _CheckAcces._userInfos.GetFullUserInfos(), MessageType.badge);
                }
                else
                {
                    if (isbadge && Reader.State != States.Reponse_OK)
                        DoOnMessage(Reader, " Passage d'un badge, le lecteur n'est pas connecté. Pas d'envoi de commandes au lecteur Handkey", MessageType.badge);
                    else
                        DisplayMessage_and_beep(Reader, 
                            _CheckAcces._userInfos.GetUserDisplay(),
                            _CheckAcces.CodeRetour.ToString(), 
                            3, false);

                    DoOnMessage(Reader, _CheckAcces._userInfos.GetUserDisplay() + " : " + _CheckAcces.GetMessage(), MessageType.badge);
                }
            }
            else
                DoOnMessage(Reader, "Administrateur " + long.Parse(vNum).ToString() + " vérifié ", MessageType.badge);
            
        }

        /// <summary>
        /// Same check as CheckNumAllowed, but Reader may be null. The check then uses reader ID 0,
        /// keeps whatever flags the checker already holds, skips every reader display and raises
        /// OnCountPassage directly. long.Parse throws on non-numeric vNum before any check.
        /// </summary>
        public void CheckNumAllowed_test(DMIHandReader Reader, string vNum, bool isbadge)
        {
           if (!IsAdmin(long.Parse(vNum)))
            {
                if (Reader != null)
                {
                    _CheckAcces.NotCheckAcces = !Reader.AccesChecked;
                    _CheckAcces.NotCheckDroit = !Reader.CreditChecked;
                }
                int idLecteur = 0;
                if (Reader != null)
                    idLecteur= Reader.LecteurID;
                _CheckAcces.CheckPass(vNum, idLecteur, isbadge, DateTime.Now);
                if (_CheckAcces.CodeRetour == codeAcces.Passage_Autorise)
                {
                    _countPassageOfCurrentRepas += 1;
                    if (Reader != null)
                    {
                        Reader.OpenDoor();
                        DisplayMessage_and_beep(Reader, _CheckAcces._userInfos.GetUserDisplay(),
                            Get2NdLineToDisplay(_CheckAcces._userInfos)
                             ,2, true);
                        Reader.CountPassage += 1;
                    }
                    else
                        DoOnCountPassage(this.GetCountPassage(), null);

                    DisplayCountPassage();
                    DoOnMessage(Reader, " Passage autorisé : " + _CheckAcces._userInfos.GetFullUserInfos(), MessageType.badge);
                }
                else
                {
                    if (Reader != null)
                        DisplayMessage_and_beep(Reader, 
                            _CheckAcces._userInfos.GetUserDisplay(),
                            _CheckAcces.CodeRetour.ToString(), 
                            3, false);
                    DoOnMessage(Reader, _CheckAcces._userInfos.GetUserDisplay() + " : " + _CheckAcces.GetMessage(), MessageType.badge);
                }
            }
            else
                DoOnMessage(Reader, "Administrateur " + long.Parse(vNum).ToString() + " vérifié ", MessageType.badge);
           
        }
        /// <summary>
        /// Switches every network to the short status timeout for the probe. The finally puts back
        /// the default timeout even if a reader throws.
        /// </summary>
        public void CheckLecteursResponse()
        {
            ArrayList Readers = GetReadersActif();
            SetTimeOutMs(TimeOutms.GetStatus);
            try
            {
                foreach (DMIHandReader r in Readers)
                {
                    r.CheckResponse();
                }
            }
            finally
            {
                SetTimeOutDefault();
            }
        }

        /// <summary>
        /// Same probe for one reader, changing only that reader's network timeout.
        /// </summary>
        public bool CheckLecteurResponse(DMIHandReader r)
        {
            getSerialNetwork(r).SetRxTimeout(TimeOutms.GetStatus);
            try
            {
                return r.CheckResponse();
            }
            finally
            {
                getSerialNetwork(r).SetRxTimeout(TimeOutms.DefautSerial);
            }
        }
        
        /// <summary>
        /// Purges every active reader. Enrolments are handled unless NotTreatDatalogOnStart is set,
        /// and stored passes are handled when SavePurge is set. The full user push then runs at
        /// most once per instance. An error ends the remaining work and is reported.
        /// </summary>
        public void StartProcess()
        {
            try
            {
                foreach (DMIHandReader r in this.GetReadersActif())
                    PurgeReaderDataLog(r, !NotTreatDatalogOnStart, Params.Parametres.SavePurge);

                if (LoadlecteurDoneOnStart == false &&
                    Params.Parametres.LoadAllLecteursOnStart)
                {
                    DoOnMessage("Envoi des Users aux lecteurs", MessageType.info);
                    SendUsersToAllLecteurs();
                    this.LoadlecteurDoneOnStart = true;
                }
            }
            catch (Exception error)
            {
                DoOnError(error.Message);
            }
        }

        /// <summary>
        /// Drains a reader's datalog by repeating status-then-load until the reader reports no
        /// entries or stops answering. Entries are discarded unless one of the flags asks for
        /// handling. A failed status sets Non_Reponse, which ends the loop, so a silent reader
        /// cannot keep it running. The reader shows the block message until the finally unblocks
        /// it.
        /// </summary>
        public void PurgeReaderDataLog(DMIHandReader r, bool SaveEnroll, bool savePurge)
        {
             if (r.State == States.Non_Reponse)
                return;
             if (!r.IsActif) return;
             bool DataLogNotEmpty = true;
            if (SaveEnroll)
                DoOnMessage("Purge de la mémoire du lecteur avec prise en compte des enrôlements " + r.GetName(), MessageType.info);
            if (savePurge)
                DoOnMessage("Prise en compte des passages mémorisés dans le lecteur " + r.GetName(), MessageType.info);
            r.BlockReader("Purge du Datalog", "Attendez ...");
            try
            {
                while (DataLogNotEmpty && r.State != States.Non_Reponse)
                {

                    RSI_STATUS status = new RSI_STATUS();
                    bool OK = false;

                    getSerialNetwork(r).SetRxTimeout(TimeOutms.GetStatus);

                    try
                    {
                        OK = r.CmdGetStatus(status);
                    }
                    finally
                    {
                        getSerialNetwork(r).SetRxTimeout(TimeOutms.DefautSerial);
                    }

                    if (OK)
                    {
                        if (r.State != MIVENIX.States.Reponse_OK)
                        {
                            r.State = MIVENIX.States.Reponse_OK;
                            r.SetDateTime(); 
                        }

                        DataLogNotEmpty = status.dlog_rdy > 0;
                        if (DataLogNotEmpty)
                        {
                            r.loadDataLog();
                            if (SaveEnroll || savePurge)
                                TreatReaderDataLog(r, SaveEnroll, false, savePurge);
                        }
                    }
                    else
                    {
                        if (r.State != States.Non_Reponse)
                            r.State = States.Non_Reponse;
                    }

                }
            }
            finally
            {
                r.UnBlockReader();
            }
        }

        /// <summary>
        /// Moves silent active readers and counters back to Non_init. The next scan then probes
        /// them even when ScanLecteurNoResponse is off.
        /// </summary>
        public void ResetNoReponse()
        {
            foreach (DMIHandReader Reader in this.GetReadersActif())
            {
                if (Reader.State == MIVENIX.States.Non_Reponse)
                    Reader.State = MIVENIX.States.Non_init;
            }
            foreach (CompteurHandkey c in this.Compteurs)
            {
                if (c.state == States.Non_Reponse) c.state = States.Non_init;
            }
        }
        #region Utilitaires

        /// <summary>
        /// With MaxHandPassDelaySec at 0 every entry counts as recent. Otherwise day of month and
        /// hour must match exactly, and the minute-and-second offsets must differ by at most the
        /// limit. Example: 10:15:20 against a PC time of 10:15:50 gives |920 − 950| = 30, which a
        /// limit of 60 accepts. Entries either side of an hour change fail the hour test.
        /// </summary>
        private bool IsNowDatalog(RSI_DATALOG Datalog)
        {
            if (Params.Parametres.MaxHandPassDelaySec ==0) return true;
            DateTime today = DateTime.Now;
            return (Datalog.pTimestamp.day == today.Day) &&
                    (Datalog.pTimestamp.hour == today.Hour) &&
                   (Math.Abs((Datalog.pTimestamp.minute * 60 + Datalog.pTimestamp.second) - (today.Minute * 60 + today.Second))
                       <= Params.Parametres.MaxHandPassDelaySec);
        }
        #endregion

        #region SendUsers

        /// <summary>
        /// Reads the new user from the reader and passes IsEnroll true. The template is then sent
        /// to the other readers even when AddOrUpdateUser returns false. A non-numeric operand ID
        /// throws to the caller.
        /// </summary>
        private void EnrollUser(DMIHandReader r)
        {
            int usernum = int.Parse(r.Datalog.pOperand.GetID());
            UserInfos user = r.GetUser(usernum);
            NewTemplate(r, user, true);
            DoOnMessage("ENROLLEMENT USER " + user._IDRead + RSI_DATALOG_DMI.ToDateTime(r.Datalog).ToString(" le dd/MM à HH:mm"), MessageType.info);
        }

        /// <summary>
        /// The source reader has already deleted the user. Only other active readers not marked
        /// Non_Reponse are told, and a failure on one is reported without stopping the rest.
        /// </summary>
        private void RemoveUser(DMIHandReader FromR)
        {
            int usernum = int.Parse(FromR.Datalog.pOperand.GetID());
            foreach (DMIHandReader r in this.GetReadersActif())
            {
                if (r.LecteurID != FromR.LecteurID)
                    if (r.State != States.Non_Reponse)
                        if (!r.RemoveUser(usernum))
                            DoOnError("Impossible de supprimmer le User " + usernum.ToString() + " du lecteur " + r.GetName());
            }
            DoOnMessage("SUPPRESSION USER " + usernum.ToString() + " " + RSI_DATALOG_DMI.ToDateTime(FromR.Datalog).ToString(" le dd/MM à HH:mm"), MessageType.info);
            if (this.OnUserRemoved != null)
                this.OnUserRemoved(FromR, usernum);
        }

        /// <summary>
        /// Nothing is announced or sent when AddOrUpdateUser returns false, unless the call comes
        /// from an enrolment.
        /// </summary>
        private void NewTemplate(DMIHandReader FromR, UserInfos User, bool IsEnroll)
        {
            if (UserInfos.AddOrUpdateUser(User) || IsEnroll)
            {
                if (this.OnNewTemplate != null)
                    this.OnNewTemplate(FromR, User);
                foreach (DMIHandReader r in this.GetReadersActif())
                {
                    // The source reader is skipped, because it already holds the template. Readers
                    // marked Non_Reponse are also skipped, so they miss this update until the next
                    // full synchronisation.
                    if (r.LecteurID != FromR.LecteurID)
                        if (r.State != States.Non_Reponse)
                            if (!r.SendUserToLecteur(User))
                                DoOnError("Impossible d'envoyer User " + User._IDRead + " vers lecteur " + r.GetName());
                }
            }
        }
        #endregion

        #region UserScore

        /// <summary>
        /// Saving is skipped when DataHK.Data is null. Only accepted scores are logged, and every
        /// error is swallowed.
        /// </summary>
        private void UserScore(UserInfos User, HandAcces handAcces)
        {
            try
            {
                if (DataHK.Data != null) DataHK.Data.SaveUserScore(User, handAcces);
                if (handAcces == HandAcces.OK) DoOnMessage("-Score user " + User.GetID().ToString() + " = " + User.LastScore, MessageType.info);
            }
            catch { }
        }
        #endregion

        #region LectureEcritureLecteur
        /// <summary>
        /// Does nothing when no users are loaded. CheckLecteursResponse ends with the default
        /// timeout, so the long timeout is set after it. Application.DoEvents lets the UI process
        /// messages between readers. A reader that fails shows "Erreur chargement" for 1 s and then
        /// its ready message.
        /// </summary>
        private void SendUsersToAllLecteurs()
        {
            try
            {
                if (UserInfos.Users == null || UserInfos.Users.Count == 0)
                    return;

                CheckLecteursResponse();
                SetTimeOutLong();
                foreach (DMIHandReader r in this.GetReadersActif())
                {
                    if (r.ReponseOK())
                    {
                        Application.DoEvents();
                        try
                        {
                            r.SendAllUsersToLecteur(UserInfos.Users);
                        }
                        catch (Exception error)
                        {
                            this.DoOnError(" Echec de Chargement du lecteur " + r.GetName() + " : " + error.Message);
                            DisplayMessage(r, "Erreur chargement", 1);
                            this.DisplayMessageReady(r);
                        }
                    }
                }
            }
            catch (Exception error)
            {
                SetTimeOutDefault();
                DoOnError(error.Message);
            }
        }

        /// <summary>
        /// Full two-way synchronisation. Pending changes go to the base first, with errors ignored.
        /// Polling is stopped if it was running. Every responding reader's users are saved before
        /// any reader is written, and the list from GetUsersFromBase is then sent to each
        /// responding reader. The table is written to file and the base updated again. Polling is
        /// restarted only if this call stopped it, and the default timeout is restored at the end,
        /// even after an error.
        /// </summary>
        public void SynchroLecteurs()
        {
            try
            {
                DataHK.Data.SendMAJToBase();
            }
            catch { }
            this.CheckLecteursResponse();
            SetTimeOutLong();
            bool PollingStarted = false;
            try
            {
                if (IsPolling())
                {
                    DoOnMessage("Arrêt du scan des lecteurs", MessageType.info);
                    PollingStarted = true;
                    StopPolling();
                }

                DoOnMessage("Sauvegarde en cours ...", MessageType.info);

                foreach (DMIHandReader r in this.GetReadersActif())
                {
                    if (r.ReponseOK())
                    {
                        DataHK.Data.UpdateUsers(r.GetAllUsers(), true);                       
                        DoOnMessage("Sauvegarde des users du lecteur '" + r.GetName() + "' terminée", MessageType.info);
                    }
                }

                DoOnMessage("Envoi users vers lecteurs en cours ...", MessageType.info);
                ArrayList AllUser = DataHK.Data.GetUsersFromBase();
                

                foreach (DMIHandReader r in this.GetReadersActif())
                {
                    if (r.ReponseOK())
                    {
                        try
                        {
                            // A reader that fails to load is reported and shows "Erreur
                            // chargement" for 3 s. The other readers are still loaded.
                            r.SendAllUsersToLecteur(AllUser);

                            DoOnMessage("Chargement des users vers lecteur '" + r.GetName() + "' terminée", MessageType.info);
                        }
                        catch (Exception error)
                        {
                            this.DoOnError(" Echec de Chargement du lecteur " + r.GetName() + " : " + error.Message);
                            DisplayMessage(r, "Erreur chargement", 3);
                            this.DisplayMessageReady(r);
                        }
                    }
                }
                try
                {
                    DataHK.Data.SaveTableUsersToFile(DataHK.Data.TableUsers, "", false);
                }
                catch{}
                DoOnMessage("Sauvegarde des users dans un fichier xml terminé", MessageType.info);

                DataHK.Data.SendMAJToBase();
                DoOnMessage("Sauvegarde des users dans la base de données terminée", MessageType.info);

                DoOnMessage("Synchronisation terminée", MessageType.info);
                if (PollingStarted)
                {
                    RestartPolling();
                    DoOnMessage("Redémarrage du scan des lecteurs", MessageType.info);
                }

            }
            catch (Exception error)
            {
                DoOnError(error.Message);
                if (PollingStarted)
                    RestartPolling();
            }
            try
            {
                SetTimeOutDefault();
            }
            catch { }
        }
        #endregion

        #region Compteur

        /// <summary>
        /// One try covers every counter and the event. A counter that throws stops the counters
        /// after it and the OnCountPassage notification, and the error is reported.
        /// </summary>
        private void DisplayCountPassage()
        {
            try
            {
                int Count = GetCountPassage();
                foreach (CompteurHandkey compteur in this.Compteurs)
                {
                    compteur.SendCount(Count);
                }
                DoOnCountPassage(Count, null);
            }
            catch (Exception error)
            {
                DoOnError("Erreur envoi nombre de passage à un compteur : " + error.Message);
            }
        }

        /// <summary>
        /// Holds the cached passage count of the current meal. It is incremented on each authorised
        /// pass and reloaded from the data store only when CurrentRepasChange reports a new meal.
        /// For example, 41 becomes 42 on a pass, then takes the stored value at the next meal.
        /// </summary>
        private int _countPassageOfCurrentRepas;
        private int GetCountPassage()
        {
            if (DataHK.Data.CurrentRepasChange())
                _countPassageOfCurrentRepas = DataHK.Data.GetCountPassageOfCurrentRepas();
            return _countPassageOfCurrentRepas;
        }

        /// <summary>
        /// Only a change to Non_Reponse is reported. The sender must be a CompteurHandkey for the
        /// cast to succeed.
        /// </summary>
        private void CompteurCuisine_OnStateChange(object sender, StateChangeEventArgs e)
        {
            if (sender != null && ((CompteurHandkey)sender).state == States.Non_Reponse)
                DoOnError(((CompteurHandkey)sender).ToString() + " ne répond pas");
        }
        #endregion

        #region TimeOut (active/desactive les timeout sur la communication serie)
        /// <summary>
        /// Applies the timeout to every registered network at once.
        /// </summary>
        private void SetTimeOutMs(uint val)
        {
            foreach (SerialNetwork network in _serialNetworks)
            {
                network.SetRxTimeout(val);
            }
        }

        public void SetTimeOutDefault()
        {
            SetTimeOutMs(TimeOutms.DefautSerial);
        }

        public void SetTimeOutLong()
        {
            SetTimeOutMs(TimeOutms.LongOperation);
        }

        #endregion

        /// <summary>
        /// Runs under the shared lock. Badge parameters are loaded lazily on the first badge. Text
        /// that does not parse as a Badge leaves badgeRead null and is treated as a user number.
        /// Technical badges show the count, flip the reader's access or credit flag, or test the
        /// door. Any other technical function, and every non-technical badge, goes through
        /// CheckNumAllowed.
        /// </summary>
        private void TreatBadgeIn(DMIHandReader lecteur, string badge)
        {
            try
            {
                using (LockToken token = synchLock.Lock())
                {
                    try
                    {
                        if (MIVENIX.Badge.badgeParams == null)
                        {
                            MIVENIX.Badge.badgeParams = new MIVENIX.BadgeParams();
                            MIVENIX.DataOCSLoader.LoadBadgeParams(DataHK.Data.DataOCS, MIVENIX.Badge.badgeParams);
                        }

                        bool isUser = false;
                        MIVENIX.Badge badgeRead = null;
                        try
                        {
                            badgeRead = new MIVENIX.Badge(badge);
                        }
                        catch { }

                        if (badgeRead != null && badgeRead.Type == MIVENIX.BadgeType.BadgeTechnique)
                        {
                            switch (badgeRead.Fonction)
                            {
                                case MIVENIX.BadgeFonction.FB_Compteur:
                                    DisplayMessage_and_beep(lecteur, "Nbr Passages", this.GetCountPassage().ToString(), 2, true);
                                    DoOnMessage(lecteur, "Compteur " + this.GetCountPassage(), MessageType.badge);
                                    break;

                                case MIVENIX.BadgeFonction.FB_CleControleAcces:
                                    {
                                        // The flipped flag is the one CheckNumAllowed copies into
                                        // the checker, so it governs this reader's next checks.
                                        lecteur.AccesChecked = !lecteur.AccesChecked;
                                        DoOnReaderPropertyChange(lecteur);
                                        DisplayMessage_and_beep(lecteur,
                                            "Controle acces",
                                            DMI.DMIFunctions.IfThen(lecteur.AccesChecked, "Active", "Desactive"),
                                            2, true);
                                        DoOnMessage(lecteur, "Controle acces " + DMI.DMIFunctions.IfThen(lecteur.AccesChecked, "Active", "Desactive"), MessageType.badge);

                                    }
                                    break;

                                case MIVENIX.BadgeFonction.FB_CleControleDebit:
                                    {

                                        lecteur.CreditChecked = !lecteur.CreditChecked;
                                        DoOnReaderPropertyChange(lecteur);
                                        DisplayMessage_and_beep(lecteur, 
                                            "Controle financier", 
                                            DMI.DMIFunctions.IfThen(lecteur.CreditChecked, "Active", "Desactive"), 
                                            2, true);
                                        DoOnMessage(lecteur, "Contrôle financier " + DMI.DMIFunctions.IfThen(lecteur.CreditChecked, "Activé", "Désactivé"), 
                                            MessageType.badge);
                                    }
                                    break;

                                case MIVENIX.BadgeFonction.FB_EssaiOuverture:
                                    lecteur.OpenDoor();
                                    DisplayMessage_and_beep(lecteur, "Badge Essai ouverture", 3, true);
                                    DoOnMessage(lecteur, "Badge Essai ouverture", MessageType.badge);
                                    break;
                                default:
                                    isUser = true;
                                    break;

                            }
                        }
                        else
                            isUser = true;

                        if (isUser)
                            CheckNumAllowed(lecteur, badge, true);
                    }
                    catch (Exception error)
                    {
                        DoOnError(lecteur, "Erreur passage badge : " + badge + " (" + error.Message + ")");
                        if (lecteur.State == States.Reponse_OK)
                        {
                            DisplayMessage_and_beep(lecteur, error.Message, " ", 2, false);
                        }
                    }
                }
            }
            catch (Exception error)
            {
                DoOnError("ERREUR LOCK lors passage du badge  : " + badge + " : (" + error.Message + ")");

            }
        }

        /// <summary>
        /// Runs the normal badge handling, under the same lock.
        /// </summary>
        public void TestPassBadge(DMIHandReader lecteur, string badge)
        {
            this.TreatBadgeIn(lecteur, badge);
        }

        /// <summary>
        /// True only for a badge of exactly 12 characters that contains "999991" at a position
        /// after the first character, because IndexOf must return more than 0.
        /// </summary>
        private bool IsBadgeCompteur(string badge)
        {
            return badge.Length == 12 && badge.IndexOf("999991") > 0;
        }

        /// <summary>
        /// A null reader is ignored. The message is mirrored on the extra display for the same
        /// time, given there in milliseconds, so 3 s becomes 3000 ms.
        /// </summary>
        private void DisplayMessage(DMIHandReader r, string msg, byte TimeSec)
        {
            if (r == null) return;
            r.DisplayMessage(msg, TimeSec);
            afficheurPosDisplay(r.LecteurID, msg, "",TimeSec * 1000);
        }

        private void DisplayMessage(DMIHandReader r, string line1, string line2, byte TimeSec)
        {
            if (r == null) return;
            r.DisplayMessage(line1, line2, TimeSec);
            afficheurPosDisplay(r.LecteurID, line1, line2, TimeSec * 1000);
        }

        /// <summary>
        /// When no extra display is connected, the ready-message call fails inside a swallowed
        /// catch, so the reader still gets its message.
        /// </summary>
        private void DisplayMessageReady(DMIHandReader r)
        {
            if (r == null) return;
            r.DisplayMessageReady();
            this.afficheurPosDisplayReadyMessage();
        }

        public void DisplayMessage_and_beep(DMIHandReader r, string line1, string line2, byte TimeSec, bool beepOK)
        {
            if (r == null) return;
            r.DisplayMessage_and_beep(line1, line2, TimeSec, beepOK);
            afficheurPosDisplay(r.LecteurID, line1, line2, TimeSec * 1000);
        }

        public void DisplayMessage_and_beep(DMIHandReader r, string msg, byte TimeSec, bool beepOK)
        {
            if (r == null) return;
            r.DisplayMessage_and_beep( msg, TimeSec, beepOK);
            afficheurPosDisplay(r.LecteurID, msg, "", TimeSec * 1000);
        }

        #region Afficheur
        /// <summary>
        /// Stays null until afficheurPosAdd succeeds. Every display method either checks it or
        /// swallows the error.
        /// </summary>
        private MIVENIX.AfficheurPos afficheur;

        /// <summary>
        /// Connects one extra display. A later call replaces it and reparses the reader filter for
        /// the new com number. The two permanent lines are its wait message.
        /// </summary>
        public void afficheurPosAdd(int comNum)
        {
            try
            {
                afficheur = new MIVENIX.AfficheurPos(comNum);
                afficheur.permanentMessageL1 = "  Tapez votre code";
                afficheur.permanentMessageL2 = "et posez votre main";
                this.afficheurSetListLecteurs(Params.Parametres.AfficheurListLecteurs, comNum);
                afficheur.displayWaitMessage();
                DoOnMessage("Afficheur supplémentaire connecté sur com " + comNum.ToString(), MessageType.info);
            }
            catch (Exception )
            {
                DoOnError("Erreur de connexion de l'afficheur supplémentaire");
            }
        }

        public void afficheurPosDisplayReadyMessage()
        {
            try
            {
                afficheur.displayWaitMessage();
            }
            catch { }
        }

        /// <summary>
        /// Reader ID 0 bypasses the filter, so messages not tied to a reader always show. A
        /// positive delay shows a timed message, and zero or less replaces the display's text.
        /// Errors are swallowed.
        /// </summary>
        public void afficheurPosDisplay(int readerID, string line1, string line2, int delay_ms)
        {
            try
            {
                if (afficheur == null)
                    return;

                if (readerID != 0 && !this.afficheurIsToAffiche(readerID))
                    return;

                if (delay_ms > 0)
                    afficheur.displayTempMessage(line1, line2, delay_ms);
                else
                    afficheur.displayMessage(line1, line2);
            }
            catch { }
        }

        /// <summary>
        /// Holds the reader IDs shown by the extra display. Null or empty means every reader is
        /// shown.
        /// </summary>
        private int[] _afficheurListLecteur;
        private void afficheurSetListLecteurs(string listID, int comNum)
        {
            // An empty or null list means every reader is shown. Entries are separated by ';': a
            // reader ID, or "com:IDs" with the readers of the display on that com separated by ','.
            // "23:2;2:0,32,56" gives reader 2 to the display on COM23 and readers 0, 32 and 56 to
            // the one on COM2. A non-numeric entry throws in int.Parse.
            if (listID == "" || listID == null)
            {
                _afficheurListLecteur = new int[0];
                return;
            }
            List<int> lecteurs = new List<int>();
            foreach (string entry in listID.Split(';'))
            {
                string[] comLecteurs = entry.Split(':');
                // An entry with more than one colon uses only its first two parts. For example,
                // "23:2:5" on COM23 adds only reader 2.
                if (comLecteurs.Length == 1)
                    lecteurs.Add(int.Parse(entry));
                else if (int.Parse(comLecteurs[0]) == comNum)
                    foreach (string id in comLecteurs[1].Split(','))
                        lecteurs.Add(int.Parse(id));
            }
            _afficheurListLecteur = lecteurs.ToArray();
        }

        /// <summary>
        /// Example: with the list {0, 32, 56}, reader 32 is shown and reader 2 is not. With no list
        /// every reader is shown.
        /// </summary>
        public bool afficheurIsToAffiche(int lecteurID)
        {
            if (_afficheurListLecteur == null || _afficheurListLecteur.Length==0)
                return true;
            foreach (int l in _afficheurListLecteur)
                if (l==lecteurID)
                    return true;
            return false;
        }
        #endregion
    }

   
}
