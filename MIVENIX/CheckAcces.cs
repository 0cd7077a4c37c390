/*
 * Decides whether a badge, a person, a reservation or a forced refusal may pass at a reader, then
 * records the outcome as a PASSAGE row. Each entry point (CheckBadge, CheckIndiv, checkResa,
 * forcerRefus) loads the reader and its service and identifies the person. CheckIndividu then runs
 * the chain of suspension, calendar, access-right, pass-count, reservation and finance checks, and
 * a refusal is raised as an AccesException whose code ends up in codeRetour. A check leaves its
 * results in instance fields (individu, prestation, tarif, badge, amounts, wallet id), and
 * CreatePassage reads them back, so it must run on the same instance after the check.
 * saveReservation may try several prestations before recording, and the day-only mode and the
 * NotCheck flags loosen parts of the chain.
 */
using System;
using System.Collections.Generic;
using DMI;
using System.Data;
using System.Windows.Forms;

namespace MIVENIX
{
    public partial class CheckAcces: DataConnectedOCSAndPhoto
    {
        
        /// <summary>
        /// Moment every check is evaluated at. It is set when the object is built and changes only
        /// through SetJourHeure, checkResa and loadJourReserverAndPrestation. The last two replace
        /// it with reservation days, so later checks on the same instance use that day.
        /// </summary>
        private System.DateTime _jourHeure = System.DateTime.Now ;
        /// <summary>
        /// Service being checked. It is copied from the reader at each entry point and decides
        /// which checks run, which pass counter is read and which SERVICE value is stored.
        /// </summary>
        private Service _service = Service.C_Restauration;
        /// <summary>
        /// When true, CheckFinance and CheckFinancePhotocopie skip the balance and rights refusals
        /// but still compute balances and amounts.
        /// </summary>
        private bool _NotCheckDroit=false;
        /// <summary>
        /// When true, CheckIndividu skips the suspension, calendar and access-right checks.
        /// CheckNPassage also returns at once for non-forfait tariffs.
        /// </summary>
        private bool _NotCheckAcces = false;
        /// <summary>
        /// When true, CheckReservationDone does not raise Resa_Obligatoire for a missing
        /// reservation.
        /// </summary>
        private bool _NotCheckResaObligatoire = false;
		/// <summary>
		/// Written as the TYPE_PASSAGE column of the recorded row.
		/// </summary>
		private bool _isManualPassage=false;
        /// <summary>
        /// Day-only mode: when true, suspension, access-right and tariff lookups ignore the hour
        /// and keep only the day. checkResa and loadJourReserverAndPrestation switch it on.
        /// </summary>
        private bool _checkOnlyDay = false;
        /// <summary>
        /// Candidate prestations, used when no single prestation is fixed. GetPrestations or the
        /// reservation lookups fill it, and the selection methods walk it.
        /// </summary>
        private List<Prestation> prestations = new List<Prestation >();
        /// <summary>
        /// Meal id found for the moment or the reservation, with 0 when none matched. It is stored
        /// as IDREPAS, filters the daily restaurant pass count and is written to
        /// BADGE_JETABLE_GESTION.REPAS.
        /// </summary>
        private int FRepas = 0;
        /// <summary>
        /// Quantity for photocopy passages. It feeds PhotocopiePassage.NombreConso and is stored in
        /// the NOMBRE column.
        /// </summary>
        public int nombre = 0;
        public ResaInfos resaInfos;
		public IndivInfo individu;
		public Badge badge;
        private PorteMonnaiesIndiv PM;
        private Prestation prestation;
        private Tarif tarif;
        private ReaderBase _reader;
        /// <summary>
        /// Reservation passage found by CheckReservationDone: its id, amount and wallet. A nonzero
        /// amount makes repasAlreadyPayed true, and CreatePassage links the new row to its id.
        /// </summary>
        private ReservationDone _resaDone;
        /// <summary>
        /// Built only by CheckFinancePhotocopie. CreatePassage and createPassagePhotocopie read it
        /// for the photocopy amount and the detail row.
        /// </summary>
        private PhotocopiePassage _photocopiePassage=null;
        private ReservationControl _reservationControl;

        /// <summary>
        /// True while a refused passage is being forced and after that succeeds. It makes
        /// CreatePassage charge the amount, set FORCED and write the forced observation even though
        /// the code may be a refusal.
        /// </summary>
        private bool forcer = false;
        /// <summary>
        /// Id of the refused PASSAGE row being forced. The new row stores it in its PASSAGE column,
        /// and that refused row is then updated to point to the new one.
        /// </summary>
        private int PassageForceRefus = 0;
        /// <summary>
        /// Marks the nested CheckBadge call made by CheckBadgeForcerRefus, so that call keeps
        /// forcer and PassageForceRefus instead of clearing them.
        /// </summary>
        private bool _checkingForcerRefus = false;
        /// <summary>
        /// Only refusals newer than _jourHeure minus this many seconds can be forced. With 15 and a
        /// moment of 12:00:20, a refusal at 12:00:10 qualifies and one at 12:00:04 does not.
        /// </summary>
        private int WaitSecondesBadgeForceRefus = 15;
        private bool ForcePassageAllowed = false;

        /// <summary>
        /// Outcome of the last check: NotDefined while it runs, Passage_Autorise when no refusal
        /// was raised, the exception code otherwise. CreatePassage stores it as REFUS.
        /// </summary>
        public codeAcces codeRetour;
		/// <summary>
		/// Filled from the exception info or message of the last refusal or error. Each check entry
		/// point clears it first.
		/// </summary>
		public string ErrorMsg="";
        /// <summary>
        /// Id given to the last inserted PASSAGE row. insertNewPassageBadgeOubli and reservations
        /// read it after CreatePassage.
        /// </summary>
        public long IdPassage = 0;
        /// <summary>
        /// Balance of the forfait or ticket wallet used by the check. In the ticket path it already
        /// has the meal subtracted.
        /// </summary>
        public decimal SoldeService;
        /// <summary>
        /// Remaining credit for display. -1 means no credit applies, for example when the photocopy
        /// wallet is not prepaid or after a postpayment skip.
        /// </summary>
        public int CreditRepas =- 1;
        public bool displaySolde = false;
        private Int64 _PorteMonnaieID=0;
        public bool Prepaiement = false;
        public DateTime FinDroits;
        public bool alarmCreditRepas = false;
        /// <summary>
        /// Set true by CheckIndividu and by the technical-badge paths. doSavePassage uses it to
        /// decide whether a refused photocopy passage is saved.
        /// </summary>
        public bool forceAccessAllowed = false;
        /// <summary>
        /// Amount written as MONTANT by CreatePassage. It comes from the ticket tariff, the
        /// quotient base amount, or the disposable badge's range amount.
        /// </summary>
        private decimal _montantRepas = 0;
        /// <summary>
        /// Both constructors pass the connection to the base class and then run init, so parameters
        /// and controllers exist before any check.
        /// </summary>
        public CheckAcces(DataConnectionOCS v_dataConnection)
            : base(v_dataConnection)
        {
            init();
        }
        public CheckAcces(DataConnectionOCSAndPhoto v_dataConnection)
            : base (v_dataConnection)
        {
            init();
        }

        /// <summary>
        /// Refreshes the shared general parameters and creates the reservation controller used by
        /// CheckIndividu. It then sets up the BadgeOubliControl singleton; a failure there is
        /// swallowed, so the object is still built.
        /// </summary>
        private void init()
        {
            GeneralParams.loadGeneralParams_null_orTrimestreChange_orDayChange(getDataConnection());
            _reservationControl = new ReservationControl(getDataConnection());
            try
            {
                BadgeOubliControl.createBadgeOubliControl(getDataConnection());
            }
            catch { }
			
        }
        
        /// <summary>
        /// Shortcut to the static CheckAccesGeneralParams instance, which every CheckAcces object
        /// shares.
        /// </summary>
        private CheckAccesGeneralParams _generalParams
        {
            get
            {
                return CheckAccesGeneralParams.generalParams;
            }
        }
        /// <summary>
        /// Id of the loaded reader, or 0 without one. A 0 turns off the reader filters in the
        /// access-right and tariff queries.
        /// </summary>
        private int lecteurID
        {
            get
            {
                if (_reader != null)
                    return _reader.Id;
                else
                    return 0;
            }
        }
        public ReaderBase reader
        {
            get
            {
                return _reader;
            }
        }
		/// <summary>
		/// Write-only switch; the value is read by CheckFinance and CheckFinancePhotocopie.
		/// </summary>
		public bool NotCheckDroit
        {
            set
            {
                _NotCheckDroit = value;
            }
        }
        /// <summary>
        /// Write-only switch read by CheckIndividu and CheckNPassage. CheckBadgeForcerRefus
        /// overrides it for a nested check and then puts it back.
        /// </summary>
        public bool NotCheckAcces
        {
            set
            {
                _NotCheckAcces = value;
            }
        }
        public bool NotCheckResaObligatoire
        {
            set
            {
                _NotCheckResaObligatoire = value;
            }
        }
		/// <summary>
		/// Write-only switch; the value goes into the TYPE_PASSAGE column.
		/// </summary>
		public bool isManualPassage
        {
            set
            {
                _isManualPassage = value;
            }
        }
        /// <summary>
        /// Write-only switch. checkResa and reservation loading also set it to true on their own.
        /// </summary>
        public bool checkOnlyDay
        {
            set
            {
                _checkOnlyDay = value;
            }
        }
        
        /// <summary>
        /// Call before a check to evaluate it at another moment than construction time. The meal,
        /// hour windows, day counts and stored JOUR/HEURE all follow this value.
        /// </summary>
        public void SetJourHeure(System.DateTime vjourHeure)
        {
            _jourHeure = vjourHeure;
        }
        /// <summary>
        /// Returns 0 when no person has been loaded, and that 0 is passed on to the reservation
        /// prestation lookup.
        /// </summary>
        public int individuID
        {
            get
            {
                if (individu != null)
                    return individu.ID;
                else
                    return 0;
            }
        }
        /// <summary>
        /// Prestation chosen by the last check, or null when none was chosen.
        /// </summary>
        public Prestation getPrestation()
        {
            return prestation;
        }
        public Service service
        {
            get
            {
                return _service;
            }
        }
        /// <summary>
        /// False when no tariff has been loaded yet.
        /// </summary>
        public bool IsForfait()
        {
            return tarif != null && tarif.Forfait;
        }
        /// <summary>
        /// Amount the last check would charge, before CreatePassage applies its zero rules.
        /// </summary>
        public decimal montantRepas
        {
            get
            {
                return _montantRepas;
            }
        }
        /// <summary>
        /// Checks a scanned badge or ident inside one transaction. It loads the reader and its
        /// service, sets the meal for restaurants, resolves the badge and dispatches by badge type.
        /// A refusal only sets codeRetour and ErrorMsg and the transaction is still committed. Any
        /// other exception rolls back and propagates. CheckBadgeForcerRefus calls this method again
        /// for the forced person.
        /// </summary>
        public void CheckBadge(string ident, int vLecteurID, bool IsBadge)
        {
            try
            {
                // This timestamp is compared with _lastForcerRefus so that a person-filtered force
                // is refused unless a check happened after the previous force.
                _lastCheck = DateTime.Now;
                getDataConnection().StartTransaction();
                codeRetour = codeAcces.NotDefined;
                ErrorMsg = "";
                // A check is not forced, except the nested check of a forced refusal.
                if (!_checkingForcerRefus) { forcer = false; PassageForceRefus = 0; }
                _reader = new ReaderBase(vLecteurID);
                DataOCSLoader.LoadReader(getDataConnection(), _reader);
                _service = _reader.service;
                // The meal id depends on _jourHeure's time, so it is set before the person checks
                // that count passes per meal.
                if (_service == Service.C_Restauration)
                    SetRepas();
                // Clearing the badge stops a previous check's badge from leaking into this one.
                // The forgotten-badge ticket path runs only for scanned badges and only when the
                // control is active with tickets.
                badge = null;
                if (IsBadge && badge == null)
                {
                    if (BadgeOubliControl.singleton.active && BadgeOubliControl.singleton.useBadgeOubliTicket)
                    {
                        // A nonzero person id means the ident is a forgotten-badge ticket. The
                        // person is checked by id, the ticket use is recorded, and badge is set so
                        // the normal badge lookup below is skipped.
                        int BadgeOubli_individu = BadgeOubliControl.singleton.BadgeOubli_getIndividu(ident);
                        if (BadgeOubli_individu != 0)
                        {
                            badge = Badge.newBadgeOubliTicket(ident);
                            CheckIndividu(BadgeOubli_individu.ToString(), false);
                            BadgeOubliControl.singleton.BadgeOubli_SetPassage(getDataConnection(), ident);
                        }
                    }
                }
                if (badge == null)
                    badge = BadgeControl.getBadge(ident, IsBadge, getDataConnection());
                // The ident becomes the resolved badge number as text, so a client badge is then
                // looked up by number.
                ident = badge.num.ToString();
                // A BadgeOubli badge fits no branch and reaches Passage_Autorise with no further
                // test here, since its person was already checked above.
                if (badge.Type == BadgeType.BadgeClient)
                {
                    CheckIndividu(ident, true);
                }
                else if (badge.Type == BadgeType.BadgeTechnique)
                {
                    // Technical badges: a pass-through badge only needs the prestation of the
                    // reader's service, and a force badge re-checks the latest refusal. Ticket and
                    // configuration badges give Badge_Inapplicable, and any other function gives
                    // Badge_technique.
                    switch (badge.Fonction)
                    {
                        case BadgeFonction.FB_LaisserPasser:
                            GetPrestation();
                            forceAccessAllowed = true;
                            break;
                        case BadgeFonction.FB_ForcerRefus:
                            forceAccessAllowed = true;
                            CheckBadgeForcerRefus();
                            break;
                        case BadgeFonction.FB_TicketPM:
                        case BadgeFonction.FB_Configuration:
                            throw new AccesException(codeAcces.Badge_Inapplicable);
                        default:
                            throw new AccesException(codeAcces.Badge_technique);
                    }
                }
                else if (badge.Type == BadgeType.BadgeJetable)
                {
                    // A disposable badge gets the prestation of the service, then
                    // CheckBadgeJetable validates its state and sets the amount from its number
                    // range.
                    GetPrestation();
                    CheckBadgeJetable();
                }
                else if (badge.Type != BadgeType.BadgeOubli)
                    throw new AccesException(codeAcces.Badge_Invalide);
                // Reached only when no check raised a refusal.
                codeRetour = codeAcces.Passage_Autorise;
            }
            catch (AccesException ex)
            {
                codeRetour = ex.Code;
                if (ex.info != "")
                    ErrorMsg = ex.info;
            }
            catch (Exception)
            {
                // Unexpected errors undo the check's writes and go to the caller unchanged.
                getDataConnection().Rollback_NoException();
                throw;
            }
            getDataConnection().Commit_NoException();
        }
        /// <summary>
        /// Same flow as CheckBadge, but for a person id. Reader 0 keeps the current service, and
        /// for a restaurant the meal is set before CheckIndividu.
        /// </summary>
        public void CheckIndiv(int indivID, int vLecteurID)
        {
            try
            {
              
                _lastCheck = DateTime.Now;
                getDataConnection().StartTransaction();
                codeRetour = codeAcces.NotDefined;
                ErrorMsg = "";
                forcer = false; PassageForceRefus = 0;
                _reader = new ReaderBase(vLecteurID);
                DataOCSLoader.LoadReader(getDataConnection(), _reader);
                if (vLecteurID != 0)
                    _service = _reader.service;
                if (_service == Service.C_Restauration) SetRepas();
                CheckIndividu(indivID.ToString(), false);
                codeRetour = codeAcces.Passage_Autorise;
            }
            catch (AccesException ex)
            {
                codeRetour = ex.Code;
                if (ex.info != "")
                    ErrorMsg = ex.info;
            }
            catch (Exception)
            {
                getDataConnection().Rollback_NoException();
                throw;
            }
            getDataConnection().Commit_NoException();
        }
        /// <summary>
        /// Checks a reservation request without opening a transaction. It forces the reservation
        /// service and day-only mode and moves the moment to jourOfResa. It loads the requested
        /// prestation with its meal and the reader, runs the ReservationControl checks, then the
        /// person chain. Every exception becomes a code, and the result is copied into
        /// resaInfos.codeRetour.
        /// </summary>
        public void checkResa(ResaInfos v_resa)
        {
            try
            {
                resaInfos = v_resa;
                _lastCheck = DateTime.Now;
                codeRetour = codeAcces.NotDefined;
                ErrorMsg = "";
                forcer = false; PassageForceRefus = 0;
				_service = Service.C_Reservation;
                _checkOnlyDay = true;
                _jourHeure = resaInfos.jourOfResa;
                // A given prestation is loaded here. setRepasOfPrestation then needs it to find
                // the meal whose hours overlap its access hours.
                if (resaInfos.prestation != 0)
                {
                    prestation = new Prestation();
                    prestation.id = resaInfos.prestation;
                    prestation.loadFromBase(getDataConnection());
                    setRepasOfPrestation();
                }
					
                // Without a reader id, _reader keeps whatever the previous check loaded.
                if (resaInfos.lecteur != 0)
                {
                    _reader = new ReaderBase(resaInfos.lecteur);
                    DataOCSLoader.LoadReader(getDataConnection(), _reader);
                }
                ReservationControl res = new ReservationControl(getDataConnection());
                res.checkFinResaAtteind(resaInfos);
                res.checkReservation(resaInfos);

                CheckIndividu(resaInfos.individu.ToString(), false);
                codeRetour = codeAcces.Passage_Autorise;
            }
            catch (AccesException ex)
            {
                codeRetour = ex.Code;
                if (ex.info != "")
                    ErrorMsg = ex.info;
            }
            catch (Exception ex)
            {
                codeRetour = codeAcces.Erreur_inconnue;
                ErrorMsg = ex.Message;
            }
            resaInfos.codeRetour = codeRetour;
        }
        /// <summary>
        /// True when at least one INDIVIDU row carries this badge number.
        /// </summary>
        public bool badgeClientExists(int badgeNum)
        {
            return getDataConnection().SelectInt("select count(*) as N from INDIVIDU where BADGE=" + badgeNum.ToString()) > 0;
        }
        /// <summary>
        /// Forces the latest recent refusal at the given reader. It runs in its own transaction
        /// like CheckBadge and searches without a person filter. On success codeRetour is
        /// Passage_Autorise and the fields describe the forced person, ready for CreatePassage.
        /// </summary>
        public void forcerRefus(int individuID, int vLecteurID)
        {
            try
            {
                _lastForcerRefus = DateTime.Now;
                getDataConnection().StartTransaction();
                codeRetour = codeAcces.NotDefined;
                ErrorMsg = "";
                forcer = false; PassageForceRefus = 0;
                _reader = new ReaderBase(vLecteurID);
                DataOCSLoader.LoadReader(getDataConnection(), _reader);
                _service = _reader.service;
                GetPrestation();
                forceAccessAllowed = true;
                CheckBadgeForcerRefus();
                codeRetour = codeAcces.Passage_Autorise;
            }
            catch (AccesException ex)
            {
                codeRetour = ex.Code;
                if (ex.info != "")
                    ErrorMsg = ex.info;
            }
            catch (Exception)
            {
                getDataConnection().Rollback_NoException();
                throw;
            }
            getDataConnection().Commit_NoException();
        }

        /// <summary>
        /// Writes one PASSAGE row describing the last check and returns true. It returns false when
        /// there is nothing to record; that either happens before the transaction starts or is
        /// signalled by a ReturnException, which commits and returns false. Any other failure rolls
        /// back and is rethrown as ErreurCreatePassage with the original message.
        /// </summary>
        public bool CreatePassage()
        {
            try
            {
                int Num = 0;
                int Type = 0;
                int Fct = 0;
                int IndID = 0;
                Int64 PorteMonnaieID = 0;
                decimal montant = 0;
                long passage_repas = 0;
                // No row is written for unknown or invalid badges, or for unknown errors.
                if (  (codeRetour == codeAcces.Badge_Inconnu)
                    ||(codeRetour == codeAcces.Badge_Inconnu)
                    ||(codeRetour == codeAcces.Erreur_inconnue)
                    ||(codeRetour == codeAcces.Badge_Invalide)
                    ||(codeRetour == codeAcces.Badge_Inconnu))
                    return false;
                // Readers flagged noRecordPassage never record passages.
                if (_reader != null && reader.noRecordPassage)
                    return false;
                int prestationId = 0;
                bool prestationRemise = false;
                if (prestation != null)
                {
                    // For the access service, a prestation whose archiverPassage is false is not
                    // recorded.
                    if (_service == Service.C_Acces && prestation.archiverPassage == false)
                        return false;
                    prestationId=prestation.id;
                    prestationRemise = prestation.RemisePossible;
                }
                getDataConnection().StartTransaction();
                if (badge != null)
                {
                    Type = (int)badge.Type;
                    Fct = (int)badge.Fonction;
                    Num = badge.num;
                    switch (badge.Type)
                    {
                        // An authorised disposable badge is marked used before the row is written.
                        // A refused one records nothing.
                        case BadgeType.BadgeJetable:

                            if (codeRetour==codeAcces.Passage_Autorise)
                                UpdateTableBadgeJetableGestion();
                            else
                                throw new ReturnException();
                            break;
                        case BadgeType.BadgeTechnique:

                            // Forcing badges record a row only for an authorised FB_LaisserPasser.
                            // The refused passage they force is recorded by the forced person's
                            // own passage.
                            if (badge.Fonction != BadgeFonction.FB_LaisserPasser)
                                throw new ReturnException();
                            else if (codeRetour != codeAcces.Passage_Autorise)
                                throw new ReturnException();
                            break;
                        // A client badge whose person was never loaded records nothing.
                        case BadgeType.BadgeClient:
                            if (individu==null)
                                throw new ReturnException();
                            break;
                    }
                }
                if (individu != null)
                    IndID = individu.ID;
                else
                    IndID = 0;
                // The person's stored badge number replaces the scanned number. A non-numeric
                // stored value makes int.Parse throw, which ends as ErreurCreatePassage.
                if (individu != null && individu.Badge != null && individu.Badge != "")
                    Num = int.Parse(individu.Badge);
                // Only a FB_LaisserPasser badge may record a passage with neither badge number nor
                // person.
                if ( (Num == 0) && (IndID == 0) && (Fct != (int)BadgeFonction.FB_LaisserPasser)) 
                    throw new ReturnException();
                PorteMonnaieID = _PorteMonnaieID;
                // This reads as (refused and not forced) or already paid. Example: Deja_Passe with
                // forcer false gives 0; Passage_Autorise with a reservation amount of 3.50 already
                // found also gives 0, so the meal is not charged twice.
                if ((codeRetour != codeAcces.Passage_Autorise) && (!forcer) || repasAlreadyPayed())
                    montant = 0;
				else if (service == Service.C_Photocopie)
				{
					montant = (decimal)_photocopiePassage.getMontantConso();
				}
                else
                    montant = _montantRepas;
                // Observation text: "Nombre = n" for an authorised photocopy, with the forced
                // marker added when forced. Otherwise it is the forced marker, the refusal code's
                // name, or empty for an authorised passage.
                string obs="";
				if (service == Service.C_Photocopie && codeRetour == codeAcces.Passage_Autorise)
                {
                    obs = "Nombre = " + nombre.ToString();
                    if (forcer)
                        obs += " - Passage forcé";
                }
				else if (forcer)
					obs += "Passage forcé";
				else if (codeRetour != codeAcces.Passage_Autorise)
                    obs = codeRetour.ToString() ;

                // Text over 30 characters is cut to its first 29.
                if (obs.Length > 30)
                    obs = obs.Substring(0, 29);
				// When a reservation passage was found and this passage is authorised or forced,
				// the new row points to it, and it takes the reservation's wallet if none was set.
				if (_resaDone.IDpassage != 0 && (codeRetour == codeAcces.Passage_Autorise || forcer))
                {
                    passage_repas = _resaDone.IDpassage;
                    if (_resaDone.porteMonnaie != 0 && PorteMonnaieID == 0)
                        PorteMonnaieID = _resaDone.porteMonnaie;
                }
                // Reservation rows store jourOfResa, the moment the reservation was made, as JOUR
                // and HEURE.
                DateTime jourHeureFirst = _jourHeure;
                if (_service == Service.C_Reservation)//Set the jourHeurePassage du jour reserved du repas reservé
                    jourHeureFirst = resaInfos.jourOfResa;

                // A quotient is stored only when the feature is on, PM's quotientFamilial.QFIndiv
                // is positive and the tariff uses quotients. Otherwise the column is left out of
                // both lists.
                int qf = 0;
                if (QuotientFamilial.useQuotientFamilialAideOGIL)
                {
                    if (PM != null && PM.quotientFamilial.QFIndiv > 0)
                    {
                        qf = PM.quotientFamilial.QFIndiv;
                        if (tarif != null && (!tarif.useQuotientfamilial))
                            qf = 0;
                    }
                    
                }

                int regimeID = 0;
                if (individu != null)
                    regimeID = individu.regime;
                // The id is taken before the insert so that it can be written in the row and
                // reused for the forced link and the photocopy detail.
                IdPassage = getDataConnection().getID("PASSAGE");
                // The column list and the values are built side by side. The optional columns
                // QUOTIENT_FAMILIAL, DATE_REPAS_RESA and ID_WEB_RESA must appear in the same order
                // on both sides, so any change must touch both. The PASSAGE column carries the
                // forced refusal's id, and RESERVATION carries the linked reservation passage.
                string sql = "insert into PASSAGE (ID, INDIVIDU, PORTE_MONNAIE, JOUR,HEURE, BADGE, REGIME, SERVICE, PRESTATION, REMISE_POSSIBLE, IDREPAS,MONTANT, NOMBRE,REFUS, FORCED, LECTEUR, TYPEBADGE, FCT_BADGE, TYPE_PASSAGE, MESSAGES " +
                (qf>0?", QUOTIENT_FAMILIAL ":"") +
                ",PASSAGE, RESERVATION " +
                (_service == Service.C_Reservation ? ",DATE_REPAS_RESA " : "") +
                (_service == Service.C_Reservation && resaInfos != null && resaInfos.id_web != 0 ? ",ID_WEB_RESA " : "") +
                " ) values ( "
                + IdPassage.ToString() + "," + DMIFirebird.NullIfZero(IndID) + "," + DMIFirebird.NullIfZero(PorteMonnaieID) + "," + DMIFirebird.ToSQLJour(jourHeureFirst) + "," + DMIFirebird.ToSQLHeure(jourHeureFirst) + "," + DMIFirebird.NullIfZero(Num) + "," +
                 DMIFirebird.NullIfZero(regimeID) + "," + ((int)_service).ToString() + "," + DMIFirebird.NullIfZero(prestationId) +
                "," + DMIConvert.boolToInt(prestationRemise).ToString() + "," + DMIFirebird.NullIfZero(FRepas) + "," + DMIFirebird.ToSqlDecimal (montant) +
                "," + DMIFirebird.NullIfZero(nombre) + "," + ((int)codeRetour).ToString() + "," + DMIConvert.boolToInt(forcer).ToString() + "," + DMIFirebird.NullIfZero(lecteurID) + "," + Type.ToString() + "," + DMIFirebird.NullIfZero(Fct) + "," + DMIConvert.boolToInt(_isManualPassage) + "," +
                DMIFirebird.ToSQLString(obs) + "," +
                (qf> 0 ? qf.ToString() + "," : "") +
                DMIFirebird.NullIfZero(PassageForceRefus) + "," + DMIFirebird.NullIfZero(passage_repas);
				// The reservation values close the list in the order of their columns: the
				// reserved day, then the web id only when the column was added.
				if (_service == Service.C_Reservation)
				{
					resaInfos.montant = montant;
					if (resaInfos != null)
                    {
						sql += "," + DMIFirebird.ToSQLJour(resaInfos.jourReserved);
                        if (resaInfos.id_web != 0)
                            sql +=  "," + resaInfos.id_web.ToString();
                    }
					else
						sql += ",null";
				}
				sql += ")";

                getDataConnection().Exec(sql);
				// The caller reads the new id from resaInfos, for example for
				// createPassageResaWeb.
				if ( resaInfos !=  null)
                    resaInfos.id_ocs = IdPassage;
                // Links the refused row to this forced row. After that the refused row no longer
                // matches the empty PASSAGE test in CheckBadgeForcerRefus, so it cannot be forced
                // again. A failure of the update is ignored.
                if (PassageForceRefus!=0)
                {
                    try
                    {
                    getDataConnection().Exec("Update PASSAGE set passage = " + IdPassage.ToString() + " where ID = " + PassageForceRefus.ToString() );
                    }
                    catch { }
                }
                // The photocopy detail row is written in the same transaction as the passage.
                if (service == Service.C_Photocopie)
                    createPassagePhotocopie(IdPassage);
                getDataConnection().Commit_NoException();
            }
            catch (ReturnException)
            {
                // The early exits still commit, which keeps a disposable badge update if one ran.
                getDataConnection().Commit_NoException();
                return false;
            }
            catch (Exception ex)
            {
                getDataConnection().Rollback_NoException();
                throw new AccesException(codeAcces.ErreurCreatePassage,ex.Message);
            }
            return true;
        }
        /// <summary>
        /// Records the web reservation outcome. It uses resaInfos.id_ocs set by CreatePassage, so
        /// it must run after that call. ENREGISTRER is 1 when the check authorised or forced the
        /// passage.
        /// </summary>
        public void createPassageResaWeb()
        {

            resaInfos.enregistrer = (codeRetour == codeAcces.Passage_Autorise || forcer);

            string sql = "insert into RESA_WEB (ID, ID_OCS , INDIVIDU, ENREGISTRER, codeAccesOCS, jourReserver, jourHeureOfResa, jourHeureEnregistrer) "+
                " values ("+ resaInfos.id_web.ToString()  
                + "," + DMIFirebird.NullIfZero(resaInfos.id_ocs ) +  
                "," + DMIFirebird.NullIfZero(resaInfos.individu ) +  
                "," + DMIFunctions.IfThen (resaInfos.enregistrer,"1","0") +      
                "," + ((int)codeRetour).ToString() +                           
                "," +DMIFirebird.ToSQLJour(resaInfos.jourReserved )+
                "," +DMIFirebird.ToSQLJourHeure(resaInfos.jourOfResa )+
                "," +DMIFirebird.ToSQLJourHeure(_jourHeure) +                           
                ")";
            getDataConnection().Exec(sql); 
        }
        /// <summary>
        /// Only photocopy passages with a quantity of 0 or less can be skipped. An authorised one
        /// returns false, and so does a refused one when forcing is not allowed. Example:
        /// photocopy, nombre 0, Individu_Suspendu and forceAccessAllowed true gives true.
        /// </summary>
        public bool doSavePassage()
        {
            bool result = true;
            if (service == Service.C_Photocopie && nombre <= 0)
            {
                if (codeRetour == codeAcces.Passage_Autorise)
                    result = false;
                else if (!forceAccessAllowed)
                    result = false;
            }
            return result;
        }
        /// <summary>
        /// Writes the photocopy detail only for an authorised passage with a loaded person, a
        /// prestation and a consumption object. The values come from the same PhotocopiePassage
        /// used for MONTANT.
        /// </summary>
        public void createPassagePhotocopie(long IdPassage)
        {
			if (_photocopiePassage != null && individu != null  && codeRetour == codeAcces.Passage_Autorise 
				&& individu.ID!=0 && prestation != null && prestation.id  != 0)
            {
                long id = getDataConnection().getID("PASSAGE_PHOTOCOPIE");
                string sql = "insert into PASSAGE_PHOTOCOPIE values (" +
                id.ToString() + "," + IdPassage.ToString() + "," + _photocopiePassage.photocopieurIndivID.ToString() + "," + _photocopiePassage.GetGratuitConso() + "," + _photocopiePassage.GetPayantConso() + "," +
                DMIFirebird.ToSqlFloat(_photocopiePassage.getMontantConso()) +
                ")";
                DMIConsole.WriteLine(" sql createPassagePhotocopie =" + sql, DMIConsole.LogLevel.DEBUG);
                getDataConnection().Exec(sql);
            }
        }
        /// <summary>
        /// Looks the person up by id rather than by badge.
        /// </summary>
        public IndivInfoSolde getSoldesIndividuID(string userID,int readerID)
        {
           return getSoldesIndividu(userID, false, false, readerID);
        }
        /// <summary>
        /// Looks the person up by badge; isFullBadgeNum goes to the badge lookup.
        /// </summary>
        public IndivInfoSolde getSoldesIndividuBadge(string badge, bool isFullBadgeNum, int readerID)
        {
            return getSoldesIndividu(badge, true, isFullBadgeNum, readerID);
        }
        /// <summary>
        /// Returns a person's restaurant balances without checking access or opening a transaction.
        /// The reader is loaded into a local variable, so _reader is not changed, but the badge,
        /// individu and balance fields are overwritten. Entry 0 of soldeServices holds the ticket
        /// balance and entry 1 the forfait balance. Errors are returned as codes in the result.
        /// </summary>
        public IndivInfoSolde getSoldesIndividu(string ident,bool isBadge, bool isFullBadgeNum, int readerID)
        {

            IndivInfoSolde result = new IndivInfoSolde();
            result.codeRetour = codeAcces.NotDefined;
            try
            {
                ReaderBase reader = new ReaderBase(readerID);
                DataOCSLoader.LoadReader(getDataConnection(), reader);
                badge = null;
                if (isBadge)
                {
                    // An unknown badge leaves the ident as given. Any non-client badge is
                    // Badge_Invalide.
                    badge = BadgeControl.getBadge(ident,isFullBadgeNum , getDataConnection());
                    if (badge != null)
                    {
                        if (badge.Type != BadgeType.BadgeClient)
                            throw new AccesException(codeAcces.Badge_Invalide);
                        ident = badge.num.ToString();
                    }
                }
                individu = new IndivInfo();
                individu.LoadIndivInfos(getDataConnection(), ident, isBadge);
                if (getDataConnectionPhoto() != null && reader.display_photo)
                    individu.photoDate = DataOCSLoader.havePhoto(getDataConnectionPhoto(), individu.ID);
                // The tariff branches inside getSoldeRestoInfos use the tarif field as the
                // previous check on this instance left it.
                getSoldeRestoInfos();
                // A person counts as forfait when their regime has no restaurant ticket tariff.
                individu.isForfait = !isTicket(individu.ID);
                result.clone(individu);
                result.soldeServices = new SoldeService[2];
                SoldeService ticket = new SoldeService();
                ticket.solde = PM.PMTicket.getSolde();
                ticket.sous_service = (int)FORFAIT_OR_TICKET.ticket;
                ticket.service = Service.C_Restauration;
                setMontantTicket(individu.ID);
                ticket.creditPassage = PM.PMTicket.GetCreditRepas();
                ticket.prepaiement = PM.PMTicket.Prepaiement;
                result.soldeServices[0] = ticket;

                SoldeService forfait = new SoldeService();
                forfait.solde = PM.PMForfait.getSolde();
                forfait.sous_service = (int)FORFAIT_OR_TICKET.forfait;
                forfait.service = Service.C_Restauration;
                forfait.prepaiement = PM.PMForfait.Prepaiement;
                result.soldeServices[1] = forfait;

                result.codeRetour = codeAcces.Passage_Autorise;
            }
            catch (AccesException ex)
            {
                result.codeRetour = ex.Code;
                if (ex.info != "")
                    ErrorMsg = ex.info;
            }
            catch (Exception ex)
            {
                result.codeRetour = codeAcces.Erreur_inconnue;
                ErrorMsg = ex.Message;
            }
            return result;
        }
        /// <summary>
        /// Counts restaurant TARIF rows of ticket kind for the person's regime, joined through
        /// INDIVIDU and PRESTATION.
        /// </summary>
        private bool isTicket(int individuID)
        {
            return getDataConnection().SelectInt(
                    "SELECT count(*) from TARIF t " +
                        " join INDIVIDU i on t.regime = i.regime " +
                        " join PRESTATION p on t.prestation = p.id " +
                        " where i.id=" + individuID.ToString() +
                        " and p.service=" + ((int)Service.C_Restauration).ToString() +
                        " and t.FORFAIT_TICKET="+((int)FORFAIT_OR_TICKET.ticket).ToString())>0;
        }
        /// <summary>
        /// Runs on a fresh instance, so no field from another check is involved.
        /// </summary>
        public static bool saveReservation(ResaInfos resaInfos, DataConnectionOCS connection)
        {
            return new CheckAcces (connection).saveReservation(resaInfos);
        }
        /// <summary>
        /// Save reservation
        /// </summary>
        /// <param name="resaInfos"><see cref="ResaInfos"/></param> 
        /// <returns>true if ok</returns> 
        public bool saveReservation(ResaInfos resaInfos)
        {
            // With no prestation given, the candidates for the reserved day, meal and person are
            // looked up first.
            if (resaInfos.prestation == 0)//Prestation manquante
            {
                // A missing meal is taken from the reader's meal when a reader is given.
                if (resaInfos.repas == 0 && resaInfos.lecteur != 0)//Lecteur repas defini => repas du de la resaInfos
                    resaInfos.repas = getDataConnection().SelectInt("select repas from lecteur where id=" + resaInfos.lecteur.ToString());

                prestations = Prestation.getPrestationListOfRepas_WithTarifIndividu(
                    getDataConnection(),
                    resaInfos.jourReserved,
                    resaInfos.repas, resaInfos.individu);
                // No prestation for that day and meal gives Mauvais_Jour.
                if (prestations.Count == 0)
                    resaInfos.codeRetour = codeAcces.Mauvais_Jour;
                else if (prestations.Count == 1)//La prestation n'a pas ete definie mais une seul existe
                {
                    // A single candidate is used directly.
                    resaInfos.prestation = prestations[0].id;
                    checkResa(resaInfos);
                }
                else//pas de prestation definie mais plusieurs existes
                {
                    //check toutes les prestations et la prestation que l'on retient est celle qui marche
                    List<Prestation> prestationList = new List<Prestation>();
                    // Starts as Passage_Autorise and turns into a refusal code only when a
                    // candidate fails. Example: candidates giving Mauvais_Jour then Pas_acces
                    // leave Pas_acces. Droits_Epuises then Mauvais_Jour leave Droits_Epuises.
                    codeAcces res = codeAcces.Passage_Autorise;
                    // Each candidate is tried in turn. A Droits_Epuises result is kept over any later
                    // refusal code.
                    foreach (Prestation presta in prestations)
                    {
                        try
                        {
                            resaInfos.prestation = presta.id;
                            checkResa(resaInfos);
                            if (resaInfos.codeRetour == codeAcces.Passage_Autorise)
                                prestationList.Add(presta);
                            else if (res != codeAcces.Droits_Epuises)
                                res = resaInfos.codeRetour;
                        }
                        catch
                        {
                            if (res != codeAcces.Droits_Epuises)
                                res = resaInfos.codeRetour;
                        }
                    }
                    // Several passing candidates give PrestationsMultiple. A single one is checked
                    // again because the loop left the fields from the last candidate tried.
                    resaInfos.codeRetour = res;
                    if (prestationList.Count > 1)
                        resaInfos.codeRetour = codeAcces.PrestationsMultiple;
                    else if (prestationList.Count == 1)
                    {
                        resaInfos.prestation = prestationList[0].id;
                        checkResa(resaInfos);
                    }
                    else if (prestationList.Count == 0)
                        resaInfos.codeRetour = res;
                }
            }
            else
                checkResa(resaInfos);
            // CreatePassage runs whatever the outcome, so a refusal is recorded with its code
            // unless CreatePassage skips it.
            resaInfos.enregistrer = CreatePassage();
            return resaInfos.enregistrer;
        }
        /// <summary>
        /// Passes straight to the shared BadgeOubliControl singleton.
        /// </summary>
        public static void checkBadgeOubli(string badge, string pass, int userID)
        {
            BadgeOubliControl.singleton.checkBadgeOubli(badge, pass, userID);
        }
        /// <summary>
        /// Records the forgotten-badge use for a known person whose passage was authorised or
        /// forced. It uses IdPassage, so it must run after CreatePassage.
        /// </summary>
        public void insertNewPassageBadgeOubli()
        {
            if (individu == null || individu.ID == 0)
                return;
            if (codeRetour != codeAcces.Passage_Autorise  && !forcer)
                return;
            BadgeOubliControl.singleton.insertNewPassageBadgeOubli(individu.ID, IdPassage);
        }
        //*******************************************************************
        //      METHODES PRIVATES
        //*******************************************************************
        private string GetPrestations_sql(bool withHours)
        {
                string sql = " select " + DMIFunctions.IfThen(!withHours, " count(*) ", " p.id as id, p.REMISE_PRINCIPE, pl.lecteur as lecteur, a.*, p.designation as prestationDes, p.ARCHIVAGE_PASSAGE, p.NB_PLACE ") +
              " from acces a " +
              " left join heure_acces h on h.acces=a.id " +
              " join prestation p on a.prestation=p.id " +
              " left join PRESTATION_LECTEUR pl on pl.prestation = p.id " +
              " where a.regroupement = 1 " +
              " and p.service=" + ((int)_service).ToString();
                if (CheckAccesGeneralParams.generalParams.usePrestationNoControl)
                    sql += " and (p.NO_CONTROL = 0 or p.NO_CONTROL is null) ";
                if (withHours)
                {
                    sql = sql + " and ((cast(heure_debut as time) <= " + DMIFirebird.ToSQLHeureShort(_jourHeure) + ") or (heure_debut is null) )" +
                 " and ((cast(heure_fin as time) >= " + DMIFirebird.ToSQLHeureShort(_jourHeure) + ") or (heure_fin is null)) ";
                }
                return sql;
        }
        /// <summary>
        /// Takes the id of the meal whose start and end times contain _jourHeure's time. A failing
        /// query leaves FRepas at 0.
        /// </summary>
        private void SetRepas()
        {
            try
            {
                FRepas = getDataConnection().SelectInt("Select ID from repas where " +
                    " cast(HEURE_DEBUT as time) <=" + DMIFirebird.ToSQLHeureShort(_jourHeure) +
                    " and cast(HEURE_FIN as time) >=" + DMIFirebird.ToSQLHeureShort(_jourHeure));
            }
            catch
            {
                FRepas = 0;
            }
        }
        /// <summary>
        /// Finds a meal whose hour range overlaps an access hour range of the prestation. Example:
        /// access 11:30-13:30 and meal 11:00-14:00 match because 11:30 lies inside the meal. FRepas
        /// is left unchanged without a prestation.
        /// </summary>
        private void setRepasOfPrestation()
        {
            if (prestation != null && prestation.id > 0)
                FRepas = getDataConnection().SelectInt(
                    " select r.ID as repas " +
                    " from REPAS r, HEURE_ACCES h, PRESTATION p " +
                    " left join ACCES a on a.valeur = p.id " +
                    " where a.regroupement = 1 " +
                    " and h.acces = a.id " +
                    " and (((h.heure_debut >= r.heure_debut) and (h.heure_debut < r.heure_fin)) " +
                    "    or ((h.heure_debut <= r.heure_debut) and (h.heure_fin > r.heure_debut))) " +
                    " and p.ID = " + prestation.id.ToString() + " and service = " + ((int)Service.C_Restauration).ToString());
        }
        /// <summary>
        /// Loads the person by badge number or by id, with the photo date when the reader shows
        /// photos. For the reservation service it loads the reserved day and the prestation first.
        /// A No_lecteur_resa refusal there switches to the reader's service_hors_resa when one is
        /// set, and any other refusal goes up.
        /// </summary>
        public void CheckIndividu(string ident, bool isbadge)
        {
            individu = new IndivInfo();
            individu.LoadIndivInfos(getDataConnection(), ident,isbadge);
            if (getDataConnectionPhoto() != null && _reader!=null && _reader.display_photo)
                individu.photoDate = DataOCSLoader.havePhoto(getDataConnectionPhoto(),individu.ID);
            if (_service == Service.C_Reservation )
            {
                try
                {
                    loadJourReserverAndPrestation();
                }
                catch (AccesException Ex)
                {
                    if (Ex.Code == codeAcces.No_lecteur_resa && reader.service_hors_resa != Service.C_NoService)
                        _service = reader.service_hors_resa;
                    else
                        throw;
                }
            }
            // Candidates are fetched only when no prestation is fixed, outside reservations, which
            // build their own list.
            if ((prestation == null ||prestation.id==0) && service != Service.C_Reservation)
                GetPrestations();                       
            // Set before the checks run, so it stays true even when they refuse.
            forceAccessAllowed = true;

            CheckIndividu();
        }

        /// <summary>
        ///   reservationPossible de prestation n'est pas regarde
        /// </summary>
        private void CheckIndividu()
        {
            // With access checks on, suspensions, calendar and access rights are tested, and the
            // rights test also chooses the prestation. With them off, a single allowed candidate
            // is picked when none is fixed.
            if (!_NotCheckAcces)
            {
                CheckSuspension();
                checkCalendrier();
                CheckDroitAccesOfPrestationsList();
            }
            else if (prestation == null || prestation.id == 0)
            {
                if (prestations.Count == 0)
                    GetPrestations();
                if (prestations.Count > 0)
                    getPrestationAllowedForIndividu_InMultiPrestations();
            }
            // Checks the daily maximum of passes for restaurant and reservation services when
            // restoUseMaxPass is on.
            if ((_service == Service.C_Restauration || _service == Service.C_Reservation) && CheckAccesGeneralParams.generalParams.restoUseMaxPass && prestation != null)
                prestation.checkNPassageMaxJour(getDataConnection(), _service, _jourHeure);
            // The tariff is loaded only after the prestation is final, since it depends on it.
            GetTarif();

            // Reservations check their own counts and the weekly quota of the tariff. Other
            // services go through CheckNPassage.
            if (_service == Service.C_Reservation)
            {
                if (resaInfos.individu == 0 && individu != null)
                    resaInfos.individu = individu.ID;
                _reservationControl.checkReservation(resaInfos);
                if (tarif != null)
                    _reservationControl.checkNRepasSemaine(tarif.NJoursSemaine);
             }
            else
                CheckNPassage();

            // This must come before repasAlreadyPayed below, because it fills _resaDone.
            if (_service == Service.C_Restauration && ReservationControl.isActive())
                CheckReservationDone();

            // A meal already paid by reservation only reads balances. Reservations debit only when
            // the tariff or resaCheckFinance asks for it. The access service has no finance check.
            if (repasAlreadyPayed())
                getSoldeRestoInfos();
            //reservation Faite à l'avance pour le paiement on peut effectuer les controles de debit mais on doit s'assurer qu'il y a un portemonnaie => resaCheckFinance
            else if (_service == Service.C_Reservation)
            {
                if (tarif != null && (tarif.debitResa || CheckAccesGeneralParams.generalParams.resaCheckFinance))
                    CheckFinance();
                else
                    getSoldeRestoInfos();
            }
            else if (_service != Service.C_Acces  )
                CheckFinance();
        }
        /// <summary>
        /// Check that the day is not within a holiday period
        /// </summary>
        /// <param name="jour"></param>
        private void checkConges( System.DateTime jour )
        {
            string sql = " select count(*) as N from conge where "+
                DMIFirebird.ToSQLJour(jour) + " between debut and fin ";
                bool result = false;
                try
                {
                    result = getDataConnection().SelectInt(sql) > 0;
                }
                catch
                {
                }
            if (result)
                throw new AccesException(codeAcces.Mauvais_Jour, "Jour de congé");
        }
        /// <summary>
        /// load prestation of reservationRepas
        /// </summary>
        private void loadJourReserverAndPrestation()
        {
            int prestationID = 0;
            // A badge check on a reservation reader reaches here with no request, so an empty one
            // is created.
            if (resaInfos == null)
                resaInfos = new ResaInfos();
            if (DMIDateTime.isZero(resaInfos.jourOfResa))
                resaInfos.jourOfResa = _jourHeure;
            if (resaInfos.lecteur == 0)
                resaInfos.lecteur = lecteurID;
            if (DMIDateTime.isZero(resaInfos.jourReserved ))
            {
                _reservationControl.loadJourReserver_fromTableResaJours(resaInfos);
                resaInfos.jourReserved = _reservationControl.getNextJourNotCongeIfConge(resaInfos.jourReserved);
           }
            if (resaInfos.prestation != 0)
                prestationID = resaInfos.prestation;
            if (prestationID == 0 && reader != null && reader.prestationResa > 0)
                prestationID = reader.prestationResa;
            // The meal comes only from the reader. Without a reader meal it is repasInconnu, even
            // when the request gave one.
            if (reader != null && reader.repasResa != 0)
                resaInfos.repas = reader.repasResa;
            else
                resaInfos.repas = (int)Repas.repasInconnu;
            FRepas = resaInfos.repas;
            if (prestationID == 0)
            {
                prestations = Prestation.getPrestationListOfRepas_WithTarifIndividu(
                    getDataConnection(), 
                    resaInfos.jourReserved, 
                    FRepas ,individuID);
                if (prestations.Count == 0)
                    throw new AccesException(codeAcces.Mauvais_Jour);
            }
            else
            {
                prestation = new Prestation();
                prestation.id = prestationID;
                prestation.loadFromBase(getDataConnection());

            }
			// From here on, checks use the reserved day and ignore hours.
			checkOnlyDay = true;
            _jourHeure = resaInfos.jourReserved;
        }
        private void CheckSuspension()
        {
            Service serv;
            // Reservation checks look at restaurant suspensions.
            if (_service == Service.C_Reservation)
                serv = Service.C_Restauration;
            else
                serv = _service;
           // Suspensions match by division (regroupement 2), regime (3) or the person (5). They
           // apply to this service or to C_TousServices, with day bounds inclusive and null
           // bounds open. The hour window is skipped in day-only mode. A row whose heure_fin is
           // before heure_debut always passes the end test. Suspensions listed in
           // SUSPENSION_INACTIF for this person are ignored.
           if (getDataConnection().SelectInt(
                "select count(ID) from SUSPENSION " +
                " where (  (regroupement= 2 and valeur=" + individu.division.ToString() +
                " ) or(regroupement= 3 and valeur=" + individu.regime.ToString() +
                " ) or(regroupement= 5 and valeur=" + individu.ID.ToString() +
                " ) ) and service in (" + ((int)serv).ToString() + ","+((int)Service.C_TousServices).ToString()+
                ") and (cast(debut as date) <= " + DMIFirebird.ToSQLJour(_jourHeure) + " or debut is null) " +
                    " and (cast(fin as date)  >= " + DMIFirebird.ToSQLJour(_jourHeure) + " or fin is null ) " +
                    DMIFunctions.IfThen(!_checkOnlyDay, " and (cast(heure_debut as time) <= " + DMIFirebird.ToSQLHeureSeule(_jourHeure) +
                    " or heure_debut is null)  and (cast(heure_fin as time) >= " + DMIFirebird.ToSQLHeureSeule(_jourHeure) + 
                    " or heure_fin is null or heure_fin < heure_debut) ", "")+
                       " and SUSPENSION.ID not in (select suspension from SUSPENSION_INACTIF where individu =" + individu.ID.ToString() + ")") > 0)
                throw new AccesException(codeAcces.Individu_Suspendu);
        }
        /// <summary>
        /// Picks the prestation the person may use. A fixed prestation is only checked. Otherwise
        /// each candidate is checked in turn, which leaves prestation pointing at the last one
        /// tried until a choice is made. A single allowed candidate is taken as it is.
        /// </summary>
        private void CheckDroitAccesOfPrestationsList()
        {
            if (prestation != null   && prestation.id !=0)
                CheckDroitAcces();
            else
            {
                List<Prestation> prestOK = new List<Prestation>();
                List<AccesException> exceptions= new List<AccesException >();
                foreach (Prestation presta in prestations)
                {
                    Prestation p = presta;
                    prestation = p;
                    try
                    {
                        CheckDroitAcces();
                        prestOK.Add(p);
                    }
                    catch(AccesException ex)
                    {
                        exceptions.Add(ex);
                    }
                }

                // Among several allowed ones, a restaurant passage with reservation control
                // prefers the first that has an unused reservation.
                if (prestOK.Count > 1)//plusieurs prestation passage autorisé
                {
                    
                    List<Prestation> prestationsAvecTarif = null;
                    Tarif SansForf = null;
                    Tarif Forf = null;
                    if (ReservationControl.isActive() && service==Service.C_Restauration)
                    {
                        foreach (Prestation presta in prestOK )
                        {
                            Prestation p = presta;
                            if (CheckReservationDoneForPrestation(p.id))
                            {
                                prestation = p;//prestation avec reservation
                                return;
                            }
                        }
                    }
                    // Forf and SansForf keep the last forfait and the last ticket tariff seen
                    // among restaurant and reservation prestations.
                    SansForf = null;
                    Forf = null;
                    prestationsAvecTarif = new List<Prestation>();
                    foreach (Prestation p in prestOK)
                    {
                        try
                        {
                            // A prestation whose tariff fails to load is dropped silently. If none
                            // remain, the result is Tarif_Indisponible.
                            Tarif t = new Tarif();
                            t.LoadFromBase_individu(getDataConnection(), TrimestreInfo.trimestreInfo.trimestre, individu.ID, p.id);
                            if (p.service == Service.C_Reservation || p.service == Service.C_Restauration)
                            {

                                if (t.Forfait)
                                    Forf = t;
                                else
                                    SansForf = t;
                            }
                            prestationsAvecTarif.Add(p);
                        }
                        catch
                        {
                        }
                    }
                    // Only prestations whose tariff loaded are kept.
                    prestOK.Clear();
                    foreach (Prestation p in prestationsAvecTarif)
                        prestOK.Add(p);
                    if (prestOK.Count == 0)
                        throw new AccesException(codeAcces.Tarif_Indisponible);
                    if (prestOK.Count == 1)
                    { prestation = prestOK[0]; return; }
                    if (_service == Service.C_Reservation || _service == Service.C_Restauration)
                    {
                        // A choice is made only when both a forfait tariff and a ticket tariff
                        // exist. Any other mix of several prestations is reported as
                        // PrestationsMultiple.
                        if (Forf == null || SansForf == null)
                            throw new AccesException(codeAcces.PrestationsMultiple);
                        int prestationToUse = 0;
                        // The forfait wins when it is unused today and under its weekly day quota,
                        // otherwise the ticket is used. Example: NJoursSemaine 3 with two days
                        // already used this week picks the forfait; with three used it falls back
                        // to the ticket.
                        if (Forf != null && NPassageJoursOfPrestationResto(Forf.Prestation) == 0 && NPassagesSemaineOfPrestationResto(Forf.Prestation) < Forf.NJoursSemaine)
                            prestationToUse = Forf.Prestation;
                        else if (SansForf != null)
                            prestationToUse = SansForf.Prestation;
                        foreach (Prestation p in prestOK)
                        {
                            if (p.id == prestationToUse)
                            {
                                prestation = p;
                                return;
                            }
                        }
                    }
                    // Reached for other services, or when the chosen id matched no kept
                    // prestation.
                    throw new AccesException(codeAcces.PrestationsMultiple);
                }
                else if (prestOK.Count==0 )
                {
                    // When no prestation is allowed, the first recorded refusal is reported, and
                    // Pas_acces only when the list was empty.
                    if (exceptions.Count > 0)
                        throw exceptions[0];
                    else
                        throw new AccesException(codeAcces.Pas_acces);
                }
                else
                    prestation = prestOK[0];

            }
        }
        /// <summary>
        /// Used when access checks are off. A single candidate is taken without any check; several
        /// are each checked with CheckDroitAcces.
        /// </summary>
        private void getPrestationAllowedForIndividu_InMultiPrestations()
        {
            if (prestations.Count == 1)
            {
                prestation = prestations[0];
                return;
            }
            else
            {
                    List<Prestation> prestOK = new List<Prestation>();
                    List<AccesException> exceptions = new List<AccesException>();
                    foreach (Prestation presta in prestations)
                    {
                        Prestation p = presta;
                        prestation = p;                            
                        try
                        {
                            CheckDroitAcces();
                            prestOK.Add(p);
                        }
                        catch (AccesException ex)
                        {
                            exceptions.Add(ex);
                        }
                    }

                    // Zero or several allowed prestations are both reported as
                    // PrestationsMultiple.
                    if (prestOK.Count != 1)
                        throw new AccesException(codeAcces.PrestationsMultiple);
                    else
                        prestation = prestOK[0];
            }
        }
        /// <summary>
        /// Checks access rows for the prestation in order. Person rows of type_acces 2 that fit the
        /// day, time and reader authorise at once. When the person has type_acces 3 rows, a fitting
        /// one authorises; otherwise the refusal stands unless AccesExclusif_WithHerited is 1.
        /// Next, a regime row fitting day, time and reader is required, and when division rows
        /// exist one of them must also fit.
        /// </summary>
        private void CheckDroitAcces()
        {
            codeAcces err = codeAcces.NotDefined;
            string debutreq = " select a.id, al.lecteur, cast(debut as time) as debut, cast(fin as time) as fin ";
            string resteReq = " from acces a " +
                " left join acces_lecteurs al on al.acces=a.id " +
                " where  a.prestation=" + prestation.id.ToString();
            // Rows must have the weekday column named by DMIDateTime.DayOfWeekToFrenchString set
            // to 1.
            string reqDateHeurebase = resteReq + " and " + DMIDateTime.DayOfWeekToFrenchString(_jourHeure) + "=1 ";
            string reste=reqDateHeurebase;
            // In full mode the time must lie between debut and fin. A null bound, or one equal to
            // that fixed literal, passes.
            if (!_checkOnlyDay)
                reste = reqDateHeurebase +
                  " and ((debut  <= " + DMIFirebird.ToSQLHeure(_jourHeure) + ") or (debut is null) or (debut = '12-30-1899 00:00'))" +
                  " and ((fin  >= " + DMIFirebird.ToSQLHeure(_jourHeure) + ") or (fin is null) or (fin = '12-30-1899 00:00')) ";
            string clause;
            //-------------------------
            // Controle du droit d'acces exclusif: permet de gerer uniquement les exclus de l'individu
            // On parcours les droits existants de l'individu pour la prestation
            // Si les cretaires de l'indiv sont trouves alors on teste avec l'indiv
            try
            {
                bool noDroitAccesByIndivIfExcluded = false;
                try
                {
                    // A failing parameter query leaves the stricter behaviour, where a type_acces
                    // 3 mismatch refuses.
                    noDroitAccesByIndivIfExcluded = getDataConnection().SelectInt("select AccesExclusif_WithHerited from PARAMETRES_GENERAUX") == 1;
                }
                catch
                {
                }
                // A type_acces 2 row for the person that fits authorises at once. If none fits,
                // err keeps the reason and the check goes on.
                DataTable dt = getDataConnection().Select(debutreq + reqDateHeurebase + " and type_acces=2 " +
                    " and (regroupement=5 and valeur=" + individu.ID.ToString() + ")");
                if (dt.Rows.Count > 0)
                {
                    if (_checkOnlyDay)
                        err = filtrer_Lecteur(dt.Rows, lecteurID);
                    else
                        err = filtrerHeures_Lecteur(dt, _jourHeure, lecteurID);
                    if (err == codeAcces.Passage_Autorise)
                        return;
                }
                // The count ignores the weekday, so any type_acces 3 row for the person enters
                // this branch.
                if (getDataConnection().SelectInt("select count(*) " + resteReq +
                    " and type_acces=3 " +
                    " and (regroupement=5 and valeur=" + individu.ID.ToString() + ")") > 0)
                {
                    dt = getDataConnection().Select(debutreq + reqDateHeurebase + " and type_acces=3 " +
                        " and (regroupement=5 and valeur=" + individu.ID.ToString() + ")");
                    if (dt.Rows.Count > 0)
                    {
                        if (_checkOnlyDay)
                            err = filtrer_Lecteur(dt.Rows, lecteurID);
                        else
                            err = filtrerHeures_Lecteur(dt, _jourHeure, lecteurID);
                        if (err == codeAcces.Passage_Autorise)
                            return;
                        else
                            if (!noDroitAccesByIndivIfExcluded)
                                throw new AccesException(err);
                    }
                    else
                    {
                        if (!noDroitAccesByIndivIfExcluded)
                            throw new AccesException(codeAcces.Pas_acces);
                    }
                }
                // A regime row for the day and time is required, and its reader must match through
                // filtreLecteurOK.
                clause = " and (regroupement=3 and valeur=" + individu.regime.ToString() + ")";
                dt = getDataConnection().Select(debutreq + reste + clause);
                if (dt.Rows.Count > 0)
                {
                    if (!filtreLecteurOK(dt))
                        throw new AccesException(codeAcces.Mauvais_Lecteur);
                }
                else
                {
                    // No regime row for the day and time: with no row for the weekday and none at
                    // all, the code is Mauvais_Jour. Rows with no weekday match give
                    // Pas_acces. A weekday match with the wrong hours
                    // gives Mauvaise_Heure.
                    if (getDataConnection().SelectInt("select count(*) " + reqDateHeurebase + clause) == 0)
                    {
                        if (getDataConnection().SelectInt("select count(*) " + resteReq + clause) == 0)
                            throw new AccesException(codeAcces.Mauvais_Jour);
                        else
                            throw new AccesException(codeAcces.Pas_acces);
                    }
                    else
                        throw new AccesException(codeAcces.Mauvaise_Heure);
                }
                // Division rules apply only when the division has at least one row for the
                // prestation.
                if (getDataConnection().SelectInt("select count(*) " + resteReq +
                    " and (regroupement=2 and valeur=" + individu.division.ToString() + ")") > 0)
                {
                    clause = " and (regroupement=2 and valeur=" + individu.division.ToString() + ")";
                    dt = getDataConnection().Select(debutreq + reste + clause);
                    if (dt.Rows.Count == 0)
                    {
                        if (getDataConnection().SelectInt("select count(*) " + reqDateHeurebase + clause) == 0)
                            throw new AccesException(codeAcces.Pas_acces);
                        else
                            throw new AccesException(codeAcces.Mauvaise_Heure);
                    }
                    else
                        if (!filtreLecteurOK(dt))
                            throw new AccesException(codeAcces.Mauvais_Lecteur);
                }
            }
            catch (Exception )
            {
                // A code from the person-level rows replaces whatever was thrown later. Example: a
                // type_acces 2 row on another reader sets Mauvais_Lecteur; a later Mauvaise_Heure
                // from the regime rows is then reported as Mauvais_Lecteur.
                if (err != codeAcces.NotDefined)
                    throw new AccesException(err);
                else
                    throw;
            }
        }
        /// <summary>
        /// Reservations skip the reader test. Otherwise rows with a null reader, reader 0 or the
        /// current reader match.
        /// </summary>
        private bool filtreLecteurOK(DataTable dt)
        {
            if (service == Service.C_Reservation)
                return true;//pas de test du lecteur 
            DataRow[] dr = dt.Select(" (lecteur is null or lecteur=0 or lecteur=" + lecteurID.ToString() + ")");
            return dr.Length > 0;
        }
        /// <summary>
        /// True when at least one row matches the DataTable filter expression.
        /// </summary>
        private bool filtrer(DataTable dt, string filtre)
        {
            DataRow[] dr = dt.Select(filtre);
            return dr.Length > 0; 
        }
        /// <summary>
        /// A row is kept when the time lies inside its debut/fin, bounds inclusive; a null bound
        /// leaves that side open. Among those rows, a null lecteur matches any reader. Reader 0
        /// skips the reader filter. The result is Mauvaise_Heure when no row fits the time, and
        /// Mauvais_Lecteur when rows fit the time but none fits the reader.
        /// </summary>
        private codeAcces filtrerHeures_Lecteur(DataTable dt,System.DateTime heure, int lecteur)
        {
            List<DataRow> dr = new List<DataRow>();
            foreach (DataRow row in dt.Rows)
            {
                // debut and fin come back as time values and are compared with the time of day.
                // Example: 12:15 against 11:30-13:30 keeps the row; 13:45 skips it.
                if (row["debut"] != DBNull.Value)
                    if (heure.TimeOfDay < (TimeSpan)row["debut"])
                        continue;
                if (row["fin"] != DBNull.Value)
                    if (heure.TimeOfDay > (TimeSpan)row["fin"])
                        continue;
                dr.Add(row);
            }
            if (dr.Count == 0)
                return codeAcces.Mauvaise_Heure;
            else
            {
                if (lecteur != 0)
                {
                    List<DataRow> dl= new List<DataRow>();
                    foreach (DataRow row in dr)
                    {
                       if (row["lecteur"] != DBNull.Value && (int)row["lecteur"] != lecteur)
                            continue;
                       dl.Add(row);
                    }
                    if (dl.Count == 0)
                        return codeAcces.Mauvais_Lecteur;
                }
                return codeAcces.Passage_Autorise;
            }
        }
        /// <summary>
        /// Day-only version: no time test, only the reader. Reader 0 authorises, and a row with a
        /// null reader matches any reader.
        /// </summary>
        private codeAcces filtrer_Lecteur(DataRowCollection rows, int lecteur)
        {
            if (lecteur != 0)
            {
                List<DataRow> dl = new List<DataRow>();
                foreach (DataRow row in rows)
                {
                    if (row["lecteur"] != DBNull.Value && (int)row["lecteur"] != lecteur)
                        continue;
                    dl.Add(row);
                }
                if (dl.Count == 0)
                    return codeAcces.Mauvais_Lecteur;
            }
            return codeAcces.Passage_Autorise;
        }
        /// <summary>
        /// Refuses with CalendrierNoAcces when the person's calendar has the day marked noacces. It
        /// applies only when the calendar is active, for restaurant or reservation, with a person
        /// loaded and not forced.
        /// </summary>
        private void checkCalendrier()
        {
            if (!_generalParams.calendrierIsActif())
                return;
            if (service != Service.C_Restauration && service != Service.C_Reservation)
                return;
            if (individu == null)
                return;

            if (forcer)
                return;
            // The day checked is _jourHeure's: the passage's day, or the reserved day of a
            // reservation.
            if (getDataConnection().SelectInt("select count(*) as N " +
                " from CALENDRIER_ACCES " +
                " where  individu=" + individu.ID.ToString() + " and jour=" + DMIFirebird.ToSQLJour(_jourHeure) + " and noacces=1") > 0)
                throw new AccesException(codeAcces.CalendrierNoAcces );
        }
        /// <summary>
        /// tarif is replaced at each call, so it is never null after this. A tariff set on the
        /// regime's access row wins; otherwise the tariff for the current trimestre, the regime and
        /// the prestation is loaded.
        /// </summary>
        private void GetTarif()
        {
            tarif = new Tarif();
            // With the checks off, a passage outside every prestation's hours is recorded
            // without a tariff: nothing to load, nothing charged.
            if (prestation == null)
                return;
            int tarifOfRegime = getAccesTarifOfRegime();
            if (tarifOfRegime != 0)
                tarif.loadFromBase(getDataConnection(),tarifOfRegime, TrimestreInfo.trimestreInfo.trimestre);
            else
                tarif.LoadFromBase(getDataConnection(), TrimestreInfo.trimestreInfo.trimestre, individu.regime, prestation.id);
        }
        /// <summary>
        /// Returns the tariff id set on the regime's access rows for this prestation that fit the
        /// weekday, the time (unless day-only) and the reader. 0 means none is set.
        /// </summary>
        private int getAccesTarifOfRegime()
        {

            string sql = " select distinct(a.tarif) from ACCES a" +
                " left join ACCES_LECTEURS al on al.acces=a.id "+
                " where prestation=" + prestation.id.ToString() +
                " and regroupement=3 " +
                " and valeur=" + individu.regime.ToString() +
                " and " + DMIDateTime.DayOfWeekToFrenchString(_jourHeure) + "=1 " +
                " and a.tarif is not null ";
            if (!_checkOnlyDay)
                sql += " and " + DMIFirebird.ToSQLHeure(_jourHeure) + " between debut and fin ";

            if (lecteurID != 0)
                sql += " and (lecteur is null or lecteur=" + lecteurID.ToString() + ")";
            

            return  getDataConnection().SelectInt(sql);
        }
        /// <summary>
        /// Enforces the daily pass count, then the weekly quota, then anti-passback. A forfait
        /// allows one accepted or forced pass per day. Other tariffs read the service's counter
        /// from REGIME, where 0 or 99 and above mean no daily limit. Restaurant counts are per
        /// meal. Example: a counter of 2 with two accepted passes for this meal today gives
        /// Deja_Passe.
        /// </summary>
        private void CheckNPassage()
        {
            int nMax = 0;
            int nPassage = 1;
            string compteur = "";
            // A non-forfait tariff with access checks off skips all pass counting.
            if (!tarif.Forfait && _NotCheckAcces)
                return;

            switch (_service)
            {
                case Service.C_Restauration:
                    compteur = "NPassageResto";
                    break;
                case Service.C_Reservation:
                    // Reservations are counted by _reservationControl. Reaching here throws a
                    // plain Exception, which CheckBadge turns into a rollback.
                    throw new System.Exception("CheckNPassage traité par _reservationControl ");
                case Service.C_Frais:
                case Service.C_Cafeteria:
                    compteur = "NPASSAGESCAFETERIA";
                    break;
                case Service.C_Photocopie:
                    compteur = "NPASSAGESPHOTOCOPIE";
                    break;
                case Service.C_Acces:
                    compteur = "NPASSAGESACCES";
                    break;
                default:
                    return;
            }
            if (tarif.Forfait)
                nPassage = 1;
            else
                nPassage = getDataConnection().SelectInt("select " + compteur + " from REGIME where ID = " + individu.regime.ToString());
            if (nPassage != 0 && nPassage < 99)
            {
                string sql = "Select jour, heure " +
                " from PASSAGE " +
                " where INDIVIDU = " + individu.ID.ToString() +
                " and JOUR =" + DMIFirebird.ToSQLJour(_jourHeure) +
                " and service=" + ((int)_service).ToString() +
                " and (REFUS = 0 or FORCED = 1)";
                if (_service == Service.C_Restauration)
                    sql = sql + " and idrepas =" + FRepas.ToString();
                System.Data.DataTable dt = getDataConnection().Select(sql);
                nMax = dt.Rows.Count;
                if (nMax >= nPassage)
                {
                    string hrs = "";
                    // With exactly one earlier pass its time is added as info, for example
                    // "12:05". A failure reading the time leaves the info empty.
                    if (nMax == 1)
                    {
                        try
                        {
                            hrs = ((DateTime)dt.Rows[0][1]).ToString("HH:mm");
                        }
                        catch { }
                        throw new AccesException(codeAcces.Deja_Passe, hrs);
                    }
                    else
                        throw new AccesException(codeAcces.Deja_Passe);
                }
            }
            // compteurForMidiSoir selects the regime-based weekly count instead of the tariff's
            // day quota.
            if (CheckAccesGeneralParams.generalParams.compteurForMidiSoir)
                checkNPassagesSemaine_compteurMidiSoir();
            else
                checkNPassagesSemaine();
            if (reader != null && reader.AntiPassBack_sec > 0)
                checkAntiPassback();
        }
        /// <summary>
        /// Refuses with Deja_Passe when the person already passed, accepted or forced, within
        /// AntiPassBack_sec on a reader with the same entree and service that also uses
        /// anti-passback. This applies only when the person's regime has ANTI_PASS_BACK = 1. Any
        /// error other than that refusal ends the check without refusing.
        /// </summary>
        private void checkAntiPassback()
        {
            try
            {
                // Readers with entree Unknown take no part in anti-passback.
                if (reader.entree == DMIBool.Unknown || reader.AntiPassBack_sec <= 0)
                    return;
                string sql = "Select count(p.id) " +
                    " from PASSAGE p "+
                    " join lecteur l on p.lecteur = l.id "+
                    " join INDIVIDU i on p.individu = i.id "+
                    " join REGIME r on r.id = i.regime and r.ANTI_PASS_BACK = 1 "+
                    " where p.INDIVIDU = " + individu.ID.ToString() +
                    " and p.JOUR =" + DMIFirebird.ToSQLJour(_jourHeure) +
                    " and ("+DMIFirebird.ToSQLHeureCast(_jourHeure)+" - cast(p.heure as time)) between 0 and "+ _reader.AntiPassBack_sec.ToString()+
                    " and (p.REFUS = 0 or p.FORCED = 1)" +
                    " and l.ANTI_PASS_BACK_SEC > 0 "+
                    " and l.ENTREE = " + ((int)reader.entree).ToString() +
                    " and l.SERVICE = " + ((int)reader.service ).ToString() ;
                if (getDataConnection().SelectInt(sql) > 0)
                    throw new AccesException(codeAcces.Deja_Passe);
            }
            catch (AccesException)
            {
                throw;
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// Refuses when the person already has accepted or forced passes for this prestation on
        /// NJoursSemaine distinct days of the week. A quota of 7 or less than 1 disables it. The
        /// week runs from dayOfWeek-1 days before the date to 7-dayOfWeek days after. Example:
        /// dayOfWeek 3 gives date-2 to date+4.
        /// </summary>
        protected void checkNPassagesSemaine()
        {
            if (tarif != null && tarif.NJoursSemaine != 7 && tarif.NJoursSemaine > 0)
            {
                int dayOfWeek = DMIDateTime.DayOfWeekToInt(_jourHeure);
                System.DateTime premierJourSemaine = _jourHeure.Date.AddDays(-(dayOfWeek - 1));
                System.DateTime dernierJourSemaine = _jourHeure.Date.AddDays(7 - dayOfWeek);
                if (getDataConnection().SelectInt("select count(distinct jour) from PASSAGE " +
                    " where (INDIVIDU = " + individu.ID.ToString() + ") and (REFUS = 0 or FORCED = 1) " +
                    " and (jour >= " + DMIFirebird.ToSQLJour(premierJourSemaine) + " AND jour <= " + DMIFirebird.ToSQLJour(dernierJourSemaine) + ") " +
                    " and service=" + ((int)_service).ToString()+ 
                    " and prestation=" + prestation.id.ToString() ) >= tarif.NJoursSemaine)
                    throw new AccesException(codeAcces.Quota_Semaine);
            }
        }
        /// <summary>
        /// Same week window and distinct-day count as checkNPassagesSemaine, for a given restaurant
        /// prestation, with no limit applied.
        /// </summary>
        protected int NPassagesSemaineOfPrestationResto(int pID)
        {
                int dayOfWeek = DMIDateTime.DayOfWeekToInt(_jourHeure);
                System.DateTime premierJourSemaine = _jourHeure.Date.AddDays(-(dayOfWeek - 1));
                System.DateTime dernierJourSemaine = _jourHeure.Date.AddDays(7 - dayOfWeek);
                return getDataConnection().SelectInt("select count(distinct jour) from PASSAGE " +
                    " where (INDIVIDU = " + individu.ID.ToString() + ") and (REFUS = 0 or FORCED = 1) " +
                    " and (jour >= " + DMIFirebird.ToSQLJour(premierJourSemaine) + " AND jour <= " + DMIFirebird.ToSQLJour(dernierJourSemaine) + ") " +
                    " and service=" + ((int)Service.C_Restauration).ToString()+
                    " and prestation=" + pID.ToString());
        }
        /// <summary>
        /// Returns 1 when the person has an accepted or forced restaurant pass today for that
        /// prestation, otherwise 0.
        /// </summary>
        protected int NPassageJoursOfPrestationResto(int pID)
        {
            return getDataConnection().SelectInt("select count(distinct jour) from PASSAGE " +
                " where INDIVIDU = " + individu.ID.ToString() + " and (REFUS = 0 or FORCED = 1) " +
                " and jour = " + DMIFirebird.ToSQLJour(_jourHeure) + 
                " and service=" + ((int)Service.C_Restauration).ToString() +
                " and prestation=" + pID.ToString());
        }
        /// <summary>
        /// Faire le controle de nombre de session max / semaine mais en ne faisant qu'un nombre en cas de MIDI - SOIR
        /// </summary>
        protected void checkNPassagesSemaine_compteurMidiSoir()
        {
            if (individu != null)
            {
                // The regime's maximum: 0 falls back to the tariff's weekly day quota, and 14
                // means no limit. Otherwise every accepted or forced pass with meal id 2 or 4 this
                // week counts, not distinct days.
                int max = getDataConnection().SelectInt("select N_PASSAGES_SEMAINE_MIDI_SOIR from REGIME where  id=" + individu.regime.ToString());
                if (max == 0)
                    checkNPassagesSemaine();
                else
                {
                    if (max == 14)
                        return;
                    int dayOfWeek = DMIDateTime.DayOfWeekToInt(_jourHeure);
                    System.DateTime premierJourSemaine = _jourHeure.Date.AddDays(-(dayOfWeek - 1));
                    System.DateTime dernierJourSemaine = _jourHeure.Date.AddDays(7 - dayOfWeek);
                    int nbPassage = getDataConnection().SelectInt("select count(*) from PASSAGE " +
                    " where (INDIVIDU = " + individu.ID.ToString() + ") and (REFUS = 0 or FORCED = 1) " +
                    " and (jour >= " + DMIFirebird.ToSQLJour(premierJourSemaine) + " AND jour <= " + DMIFirebird.ToSQLJour(dernierJourSemaine) + ") " +
                    " and service=" + ((int)_service).ToString() + " and IDRepas in (2,4)");
                    if (nbPassage >= max)
                        throw new AccesException(codeAcces.Quota_Semaine);

                }
            }
        }
        /// <summary>
        /// Refuses with Resa_max_Atteind once accepted reservation passages for the reserved day
        /// and prestation exceed NB_RESERVATION. Example: max 50 allows 50 existing rows and
        /// refuses at 51. A max of 0 or less means no limit.
        /// </summary>
        protected void checkNResaMaxForPrestation()
        {
            int max = SelectInt("select NB_RESERVATION from PRESTATION where id = " + prestation.id.ToString());
            if ( max > 0 )
                if (SelectInt(" select count(*) from PASSAGE where " +
                    "  DATE_REPAS_RESA = " + DMIFirebird.ToSQLJour(resaInfos.jourReserved) +
                    " and service = " + ((int)Service.C_Reservation).ToString() +
                    " and (refus = 0 or forced = 1) and prestation = " + prestation.id.ToString()) > max)
                    throw new AccesException(codeAcces.Resa_max_Atteind);
        }
        /// <summary>
        /// Faire le controle avec une resa
        /// </summary>
        private void CheckReservationDone()
        {
            // Clears the previous result so a missing reservation leaves repasAlreadyPayed false.
            if (!ReservationControl.isActive())
                return;
            _resaDone.IDpassage =0;
            _resaDone.porteMonnaie = 0;
            _resaDone.montant = 0;
            // Finds the person's accepted or forced reservation passage for this prestation on
            // this day that no later passage references yet.
            DataTable dt = getDataConnection().Select(
                " select p.ID, p.MONTANT, p.PORTE_MONNAIE from PASSAGE p " +
                " left join passage p2 on p2.reservation = p.id " +//left join sur  passage.reservation car on controle si une resa n'a pas été faite
                " where p.prestation = " + prestation.id.ToString() +
                " and p.DATE_REPAS_RESA = " + DMIFirebird.ToSQLJour(_jourHeure) +
                " and p.individu = " + individu.ID.ToString() +
                " and (p.refus = 0 or (p.refus > 0 and p.forced = 1))" +
                " and p2.reservation is null");
            if (dt.Rows.Count == 0)
            {
                // With no reservation, a tariff that makes reservations mandatory for the day
                // refuses, unless the passage is forced or the check is turned off.
                if (!forcer && tarif != null && tarif.resaBloquant(_jourHeure) && !_NotCheckResaObligatoire)
                    throw new AccesException(codeAcces.Resa_Obligatoire);
            }
            else
            {
                // The first row found gives the linked id, the amount already paid and the wallet.
                _resaDone.IDpassage = (int)dt.Rows[0]["id"];
                if (dt.Rows[0]["montant"] != DBNull.Value)
                    _resaDone.montant = (decimal)dt.Rows[0]["montant"];
                else
                    _resaDone.montant = 0;
                if (dt.Rows[0]["PORTE_MONNAIE"] != DBNull.Value)
                    _resaDone.porteMonnaie = (int)dt.Rows[0]["PORTE_MONNAIE"];
                else
                    _resaDone.porteMonnaie = 0;
            }
        }
        /// <summary>
        /// True when such an unused reservation exists for the given prestation, using the same
        /// query as CheckReservationDone.
        /// </summary>
        private bool CheckReservationDoneForPrestation(int prestationID)
        {
            if (!ReservationControl.isActive())
                return false;
            return getDataConnection().SelectInt(
                " select count(*) from PASSAGE p " +
                " left join passage p2 on p2.reservation = p.id " +//left join sur  passage.reservation car on controle si une resa n'a pas été faite
                " where p.prestation = " + prestationID.ToString() +
                " and p.DATE_REPAS_RESA = " + DMIFirebird.ToSQLJour(_jourHeure) +
                " and p.individu = " + individu.ID.ToString() +
                " and (p.refus = 0 or (p.refus > 0 and p.forced = 1))" +
                " and p2.reservation is null") >0;
        }

        /// <summary>
        /// Computes balances for the tariff and refuses with Droits_Epuises when prepaid rights are
        /// exhausted. A forfait is refused when blocking debtors is on and its balance is negative,
        /// or when its rights ended before the day and no pre-payment allows the pass. A ticket is
        /// checked against the meal amount, then the amount is consumed so the balance and credit
        /// shown already include this meal. Photocopies use their own check.
        /// </summary>
        private void CheckFinance()
        {
            if (service == Service.C_Photocopie)
                CheckFinancePhotocopie();
            else
            {
                PM = new PorteMonnaiesIndiv(getDataConnection());
                PM.CalculSolde(individu.ID, tarif);
                if (tarif.Forfait)
                {
                    SoldeService = PM.PMForfait.getSolde();
                    _PorteMonnaieID = PM.PMForfait.IDPorteMonnaie;
                    Prepaiement = PM.PMForfait.IsPrepaiement(tarif.paiementType);
                    displaySolde = checkDisplaySolde();
                    if (PM.PMForfait.IsPrepaiement(tarif.paiementType) & (!_NotCheckDroit))
                    {

                        // The -0.005 threshold tolerates rounding below half a cent.
                        if (_generalParams.bloquer_debiteur_forfait && SoldeService < (decimal)-0.005)//solde <- 0
                            throw new AccesException(codeAcces.Droits_Epuises);
                        FinDroits = PM.PMForfait.GetFinDroits(TrimestreInfo.trimestreInfo);
                        if (FinDroits < _jourHeure.Date)
                            if (noPreEncaissement(DMIBool.False, true))
                                throw new AccesException(codeAcces.Droits_Epuises);
                    }
                }
                else
                {
                    _montantRepas = tarif.Montant;
                    PM.PMTicket.montantUnitaire = tarif.Montant;
                    _PorteMonnaieID = PM.PMTicket.IDPorteMonnaie;
                    SoldeService = PM.PMTicket.getSolde();
                    Prepaiement = PM.PMTicket.IsPrepaiement(tarif.paiementType);
                    displaySolde = checkDisplaySolde();
                    decimal montantRepas = _montantRepas;
                    // With the quotient aid active and a nonzero quotient amount on a tariff that
                    // uses it, the quotient amount is checked and consumed. _montantRepas, later
                    // written as MONTANT, takes montantBaseTicket.
                    if (QuotientFamilial.useQuotientFamilialAide && PM.quotientFamilial.QFIndiv != 0 && (PM.PMTicket.quotientFamilialMontant != 0) && (tarif.useQuotientfamilial ))
                    {
                        montantRepas = PM.PMTicket.quotientFamilialMontant;
                        PM.PMTicket.montantUnitaire = montantRepas;
                        _montantRepas = PM.quotientFamilial.montantBaseTicket;
                    }

                    if (PM.PMTicket.IsPrepaiement(tarif.paiementType) & !_NotCheckDroit && montantRepas > 0)
                    {//checker les credit repas
                        // Example: balance 2.00, excess 0, overdraft 1.00, meal 3.50 gives -0.50,
                        // which refuses unless a pre-payment allows the pass.
                        if (SoldeService + PM.ExcedentBoursePayable + PM.PMTicket.DecouvertAutorise - montantRepas < -(decimal)0.005)
                            if (noPreEncaissement(DMIBool.True, true))
                                throw new AccesException(codeAcces.Droits_Epuises);
                    }
                    PM.PMTicket.consomme += montantRepas;
                    SoldeService = PM.PMTicket.getSolde();
                    CreditRepas = PM.PMTicket.GetCreditRepas();
                    // A negative balance covered by ExcedentBoursePayable is shown as 0 with no
                    // credit.
                    if (SoldeService < 0 && PM.ExcedentBoursePayable > -SoldeService)
                    {
                        SoldeService = 0;
                        CreditRepas = 0;
                    }
                    // When finance checks were skipped after postpayment, no balance and no credit
                    // (-1) are shown.
                    if (PM.nocheckFinanceDoneSuitePostpaiement)
                    {
                        SoldeService = 0;
                        CreditRepas = -1;
                    }
                    checkAlarmCreditRepas();
                 }
            }
        }
        /// <summary>
        /// True means no pre-payment allows the pass, so the caller refuses. An error is logged and
        /// counts as true.
        /// </summary>
        private bool noPreEncaissement(DMIBool isTicket, bool addPassage)
        {
            try
            {
                return  !PreEncaissementCheck.PassageAuthorised(getDataConnection(), individu.ID, isTicket, true, service);
            }
            catch (Exception Ex)
            {
                DMIConsole.WriteLine("Erreur noPreEncaissement : " + Ex.Message, DMIConsole.LogLevel.ERROR );
                return true;
            }
        }
        /// <summary>
        /// Raises the alarm when a prepaid credit is at or below the regime's ALARM_CREDITREPAS.
        /// Example: alarm 3 with credit 2 raises it; an alarm of 0 never does. A failing query
        /// clears it.
        /// </summary>
        private void checkAlarmCreditRepas()
        {
            alarmCreditRepas = false;
            if (Prepaiement && CreditRepas >= 0 && _generalParams.alarmCreditRepasExists && individu != null)
            {
                try
                {
                    int alarm = getDataConnection().SelectInt("select ALARM_CREDITREPAS from regime where id=" + individu.regime);
                    alarmCreditRepas = alarm > 0 && CreditRepas <= alarm;
                }
                catch
                {
                    alarmCreditRepas = false;
                }
            }
        }

        /// <summary>
        /// Loads the photocopy consumption for nombre copies and takes its wallet id. A prepaid
        /// wallet is refused when the remaining count is 0 or below the request, unless rights
        /// checks are off or the pass is forced. Example: 10 left and 12 requested is refused.
        /// CreditRepas shows the remaining count for prepaid wallets and -1 otherwise.
        /// </summary>
        private void CheckFinancePhotocopie()
        {            
            _photocopiePassage = new PhotocopiePassage();
            _photocopiePassage.NombreConso = nombre;
            _photocopiePassage.loadFrombase(individu.ID, prestation.id, getDataConnection());
            _PorteMonnaieID = _photocopiePassage.PM.Id;

            if (!_NotCheckDroit)
               if (!forcer )
			   if (((_photocopiePassage.getNombreRestant(false)==0)||
				   (_photocopiePassage.getNombreRestant(false) < _photocopiePassage.NombreConso)) && _photocopiePassage.Prepaiement)

               throw new AccesException(codeAcces.Droits_Epuises);
            if (_photocopiePassage.Prepaiement)
                CreditRepas = _photocopiePassage.getNombreRestant(true);
            else
                CreditRepas = -1;
        }

        /// <summary>
        /// Reads the balances of the tariff's wallet without refusing anything. With no tariff only
        /// CalculSolde runs and the balance fields keep their values.
        /// </summary>
        private void getSoldeRestoInfos()
        {
            PM = new PorteMonnaiesIndiv(getDataConnection());
            PM.CalculSolde(individu.ID);
            if (tarif != null)
            {
                if (tarif.Forfait)
                {
                    SoldeService = PM.PMForfait.getSolde() ;
                    _PorteMonnaieID = PM.PMForfait.IDPorteMonnaie;
                    Prepaiement = PM.PMForfait.IsPrepaiement(tarif.paiementType);
                    displaySolde = checkDisplaySolde();
                    if (PM.PMForfait.IsPrepaiement(tarif.paiementType) & !_NotCheckDroit)
                    {
                        FinDroits = PM.PMForfait.GetFinDroits(TrimestreInfo.trimestreInfo);
                    }
                } 
                else
                {
                    _PorteMonnaieID = PM.PMTicket.IDPorteMonnaie;
                    SoldeService = PM.PMTicket.getSolde() ;
                    Prepaiement = PM.PMTicket.IsPrepaiement(tarif.paiementType);
                    PM.PMTicket.montantUnitaire = tarif.Montant;
                    displaySolde = checkDisplaySolde();
                    CreditRepas = PM.PMTicket.GetCreditRepas();
                }
            }
        }
        /// <summary>
        /// The badge must exist in BADGE_JETABLE_GESTION, be active (null counts as inactive) and
        /// never have been used, checked in that order. Its amount comes from the BADGE_JETABLE
        /// range holding its number, and any failure there gives 0.
        /// </summary>
        private void CheckBadgeJetable()
        {
            DataTable rs = getDataConnection().Select("Select actif,DATE_UTILISATION " +
            " from BADGE_JETABLE_GESTION where BADGE=" + badge.num.ToString());
            if (rs.Rows.Count == 0)
                throw new AccesException(codeAcces.Badge_Inconnu);
            if (rs.Rows[0]["actif"] == DBNull.Value || (int)rs.Rows[0]["actif"] == 0)
                throw new AccesException(codeAcces.BJ_Inactif);
            if (rs.Rows[0]["DATE_UTILISATION"] != DBNull.Value)
                throw new AccesException(codeAcces.Badge_Usage);
            try
            {
                _montantRepas = (decimal)(getDataConnection().SelectValue("Select montant from BADGE_JETABLE " +
                 " where DEBUT <=" + badge.num.ToString() +
                 " and FIN >= " + badge.num.ToString()));
            }
            catch
            {
                _montantRepas = 0;
            }
        }
        /// <summary>
        /// A person id of 0 means the search is not limited to one person.
        /// </summary>
        private void CheckBadgeForcerRefus()
        {
            CheckBadgeForcerRefus(0);
        }
        /// <summary>
        /// Time of the last force. With a person filter, a force not preceded by a newer check is
        /// refused.
        /// </summary>
        private DateTime _lastForcerRefus;
        private DateTime _lastCheck;

        /// <summary>
        /// Finds the most recent refused, not yet forced, client-badge passage of the day at this
        /// reader (any reader when the id is 0) within the wait window, and not yet linked to a
        /// forced row. It then re-checks that badge with access, rights and mandatory-reservation
        /// checks off. The nested check replaces badge, individu, prestation and the amounts with
        /// the refused person's, which CreatePassage then records as forced.
        /// </summary>
        private void CheckBadgeForcerRefus( int individuID)
        {
            if (individuID != 0 && _lastForcerRefus.CompareTo(_lastCheck) > 0)
                throw new AccesException(codeAcces.Pas_De_Passage);

            _lastForcerRefus = DateTime.Now;
            string sql = " select ID,individu,badge from PASSAGE where " +
                            DMIFunctions.IfThen(lecteurID > 0, " lecteur = " + lecteurID.ToString() + " and ", "") +
                            " (REFUS > 0 and forced <> 1) and TYPEBADGE = " + ((int)BadgeType.BadgeClient).ToString() + " and  jour = " + DMIFirebird.ToSQLJour(_jourHeure) +
                            " and HEURE > " + DMIFirebird.ToSQLHeure(_jourHeure.AddSeconds(-WaitSecondesBadgeForceRefus)) +
                            " and PASSAGE is null " +
                            DMIFunctions.IfThen(!(individuID == 0), " and individu=" + individuID.ToString(), "") +
                            " order by HEURE desc ";
            DataTable rs = getDataConnection().Select(sql);
            if (rs.Rows.Count == 0)
                throw new AccesException(codeAcces.Pas_De_Passage);
            PassageForceRefus = (int)rs.Rows[0][0];

            // These flags hold for the nested check only: the caller's values come back after it.
            bool notCheckAcces = _NotCheckAcces, notCheckDroit = _NotCheckDroit, notCheckResaObligatoire = _NotCheckResaObligatoire;
            _NotCheckAcces = true;
            _NotCheckDroit = true;
            _NotCheckResaObligatoire = true;
            forcer = true;
            _checkingForcerRefus = true;
            // IsBadge is false here, so the forgotten-badge ticket path is not taken for the
            // stored badge number.
            CheckBadge(rs.Rows[0]["badge"].ToString(), lecteurID, false);
            _checkingForcerRefus = false;
            _NotCheckAcces = notCheckAcces; _NotCheckDroit = notCheckDroit; _NotCheckResaObligatoire = notCheckResaObligatoire;
            if (codeRetour == codeAcces.Passage_Autorise)
                forcer = true;
            else
            {
                // The badge is re-typed as BadgeTechnique so that CreatePassage records no passage
                // for this failed attempt.
                if (badge!=null)
                    badge.Type = BadgeType.BadgeTechnique;
                // The nested refusal code is passed on as info text.
                throw new AccesException(codeAcces.Refus_Autorisation, codeRetour.ToString ());
            }


        }
        /// <summary>
        /// Marks the disposable badge as used at _jourHeure with the service and meal, so a later
        /// CheckBadgeJetable gives Badge_Usage.
        /// </summary>
        private void UpdateTableBadgeJetableGestion()
        {
            string sql = "UPDATE BADGE_JETABLE_GESTION " +
            " SET  DATE_UTILISATION =" + DMIFirebird.ToSQLJourHeure(_jourHeure) +
            " ,SERVICES=" + ((int)_service).ToString() +
            " ,REPAS = " + DMIFirebird.NullIfZero(FRepas) +
            " WHERE BADGE = " + badge.num.ToString();
            getDataConnection().Exec(sql);
        }
        /// <summary>
        /// Any nonzero amount on the found reservation counts as paid, which sets the passage
        /// amount to 0 and only reads balances.
        /// </summary>
        private bool repasAlreadyPayed()
        {
            return _resaDone.montant != 0;
        }
        /// <summary>
        /// Shows the balance only when the reader allows it. Prepaid wallets show it; postpaid ones
        /// only when the reader allows postpaid display. Students need the reader's student
        /// setting. Example: a prepaid student on a reader without student display gets false.
        /// </summary>
        private bool checkDisplaySolde()
        {
            //not to do if noFinancePostPaiement
            if (PM!=null && PM.nocheckFinanceDoneSuitePostpaiement)
                    return false;
            bool result = Prepaiement;
            if (!ReaderBase.displaySolde(_reader))
                result = false;
            else
            {
                if (!Prepaiement)
                    result = ReaderBase.displaySoldePostpaiement(_reader);
                if (individu != null && individu.IsEleve && !ReaderBase.displaySoldeStudent(_reader))
                    result = false;
                }
            return result;
        }
    }
}
