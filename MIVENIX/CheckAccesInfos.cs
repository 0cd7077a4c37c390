/*
 * Carries the outcome of a badge access check together with the request input: access code,
 * matched individual and badge, balance, meal credit, end of rights, passage counts and message.
 * Serialize and Deserialize write the fields in one fixed order behind a version number that gates
 * the later fields, and they nest the individual and badge behind presence flags. A key/value
 * complement string carries montantRepas. The ToString variants build log and display lines, and
 * CountPassage parses and formats comma-separated passage counters.
 */
using System;
using System.IO;
using DMI;


namespace MIVENIX
{
	/// <summary>
	/// Description résumée de CheckAcceInfos.
	/// </summary>
	public class CheckAccesInfos:SerializableDMI
	{
	
		/// <summary>
		/// Starts at the class version (6). Serialize writes this value and uses it to decide which
		/// trailing fields follow, and Deserialize replaces it with the version it reads.
		/// </summary>
		private int _versionSerialisation = _versionClassCheckAcces;
		
		public void setVersionSerialisation(int value)
		{
			_versionSerialisation = value;
		}
		public int getVersionSerialisation()
		{
			return _versionSerialisation;
		}

		private SendCheckAccesInfo _input;
		private codeAcces _codeRetour;
		private IndivInfoBase _individu;
		
		private decimal _soldeService;
		private bool _displaySolde;
		
		private decimal _montantRepas;
		
		private DateTime _finDroits;
		private int _creditRepas;

		private bool _alarmCreditRepas;
		
		private string _message="";
		private string _messageLog="";
		
		
		private BadgeBase _badge;

		private bool _forceAccessAllowed;
		
		/// <summary>
		/// Stays -1 until a count is set, and is written to the stream unchanged.
		/// </summary>
		private int _countPassageOnReader = -1;
		private int _countPassageOnService = -1;
		
		private Service _service=Service.C_Restauration;
		
		private DateTime _dateRepasResa;

		private DateTime _dateheureServeur;
		
		private string _prestationDes = "";
	
		
		/// <summary>
		/// -1 means unset, and NPhotosMax then returns _creditRepas instead.
		/// </summary>
		private int _NPhotosMax = -1;
		
		public string essaiNouveauChamp="_essaiNouveauChamp";


		/// <summary>
		/// Constructeur
		/// </summary>
		public CheckAccesInfos()
		{
			// Places the end of rights 1000 days back, beyond the 900-day limit of
			// finDroitsExists, so a fresh object reports no end of rights.
			_finDroits = DateTime.Now.AddDays(-1000);
			// -1 marks no meal credit, because creditRepasExists needs a value of 0 or more.
			_creditRepas = -1;
		}
		
		public CheckAccesInfos(SendCheckAccesInfo vinput) : this()
		{
		    _input = vinput;
		}
		
		public CheckAccesInfos(PassageInfos vpassageInfos) : this()
		{
			// Rebuilds the request from the passage through SendCheckAccesInfo(PassageInfos).
			_input = new SendCheckAccesInfo(vpassageInfos);
		}
		
		
		public codeAcces codeRetour
		{
		    get { return _codeRetour; }
		    set { _codeRetour = value; }
		}
		
		public IndivInfoBase individu
		{
		    get { return _individu; }
		    set { _individu = value; }
		}
		
		public decimal soldeService
		{
		    get { return _soldeService; }
		    set { _soldeService = value; }
		}
		
		public bool displaySolde
		{
		    get { return _displaySolde; }
		    set { _displaySolde = value; }
		}
		
		public decimal montantRepas
		{
		    get { return _montantRepas; }
		    set { _montantRepas = value; }
		}
		
		public DateTime finDroits
		{
		    get { return _finDroits; }
		    set { _finDroits = value; }
		}
		
		public int creditRepas
		{
		    get { return _creditRepas; }
		    set { _creditRepas = value; }
		}
		
		public bool alarmCreditRepas
		{
		    get { return _alarmCreditRepas; }
		    set { _alarmCreditRepas = value; }
		}

		public int NPhotosMax
		{
			get { 
			
				if (_NPhotosMax ==-1)
					return _creditRepas;
				else
					return _NPhotosMax;
			}
			set { _NPhotosMax = value; }
		}

		public string message
		{
		    get { return _message; }
		    set { _message = value; }
		}
		
		public string messageLog
		{
		    get { return _messageLog; }
		    set { _messageLog = value; }
		}
		
		public BadgeBase badge
		{
		    get { return _badge; }
		    set { _badge = value; }
		}
		
		public bool forceAccessAllowed
		{
		    get { return _forceAccessAllowed; }
		    set { _forceAccessAllowed = value; }
		}
		
		public int countPassageOnService
		{
			get { return _countPassageOnService; }
			set { _countPassageOnService = value; }
		}
			
		public int countPassageOnReader
		{
			get { return _countPassageOnReader; }
			set { _countPassageOnReader = value; }
		}

		public DateTime dateRepasResa
		{
			get { return _dateRepasResa; }
			set { _dateRepasResa = value; }
		}
		
		public int readerId
		{
		    get 
		      {
		        if (_input != null)
		            return _input.readerId;
		        else
		            return 0;
		    }
		}
		
		public Service service
		{
		    get { return _service; }
		    set { _service = value; }
		}
		
		public DateTime dateheureServeur
		{
			get { return _dateheureServeur; }
			set { _dateheureServeur = value; }
		}
		
		
		public string prestationDes
		{
		    get { return _prestationDes; }
		    set { _prestationDes = value; }
		}
		
		public SendCheckAccesInfo inputInfos
		{
		    get { return _input; }
		    set { _input = value; }
		}
		
		/// <summary>
		/// Reading the property builds the string from the current fields and writing it parses one
		/// into them, so Serialize and Deserialize move montantRepas through this property.
		/// </summary>
		public string complement
		{
			get { return getComplement(); }
			set { setComplement(value); }
		}

		
		public void setComplement(string value)
		{
			// Null or empty input returns at once and leaves montantRepas as it was; montantRepas
			// is the only key read.
			if (value == "" || value == null || value == string.Empty)
				return;
			
			Complement complement = new Complement(value);

			if (complement.keyExists("montantRepas"))
				montantRepas = DMIConvert.stringToDecimal(complement.getValue("montantRepas"));
		}
		
		private string getComplement()
		{
			Complement complement = new Complement();

			// A zero amount adds no key, and a reader that finds no key keeps its current amount.
			if (montantRepas != 0)
				complement.setValue("montantRepas", montantRepas.ToString());
			
			return complement.ToString();
		}
		
		
		public void Serialize(Stream stream) 
		{
			
			// These are presence flags written before each nested object; Deserialize compares
			// each flag with 1.
			int EXISTS = 1;
			int NOT_EXISTS = 0;

			BinaryWriter w = new BinaryWriter(stream);
			
			// The header tells the reader which of the optional trailing fields follow.
			w.Write(_versionSerialisation);
			
			w.Write((int)_codeRetour);
			w.Write(_displaySolde);
			// The decimal travels as a double, so Deserialize gets back the double's value
			// converted to decimal.
			w.Write((double)_soldeService);
			w.Write(_creditRepas);
			// Only the ticks are written, and Deserialize builds a DateTime of unspecified kind
			// from them.
			w.Write(_finDroits.Ticks);
			w.Write(_forceAccessAllowed);
			w.Write(_message);
			w.Write(_countPassageOnReader);
			w.Write(_countPassageOnService);
			w.Write(complement);
			
			// Pushes the fixed fields out before _individu and _badge write to the same stream
			// through their own Serialize.
			w.Flush();
			
			if (_individu != null) 
			{
				w.Write(EXISTS);
				_individu.Serialize(stream);
			}
			else
				w.Write(NOT_EXISTS);
			
			
			if (_badge != null) 
			{
				w.Write(EXISTS);
				_badge.Serialize(stream);
			}
			else 
				w.Write(NOT_EXISTS);

			
			// Each later field is added only above its version. With version 3, only the test
			// string and the service follow; with the default 6, all five do. Deserialize must
			// keep the same thresholds in the same order.
			if (_versionSerialisation>1)
				w.Write(essaiNouveauChamp);
			
			
			if (_versionSerialisation>2)
				w.Write((int)_service);
			
			if (_versionSerialisation>3)
				w.Write(_alarmCreditRepas);

			if (_versionSerialisation>4)
				w.Write(_dateRepasResa.Ticks);

			if (_versionSerialisation>5)
				w.Write(_dateheureServeur.Ticks);
		}

		/// <summary>
		/// The version read from the stream, not this object's own, decides which trailing fields
		/// are read. Fields missing at that version keep what they held, so for example _service
		/// stays C_Restauration.
		/// </summary>
		public void Deserialize(Stream stream) 
		{
			int EXISTS = 1;

			BinaryReader r = new BinaryReader(stream);
			_versionSerialisation=r.ReadInt32();
			
			_codeRetour=(codeAcces)r.ReadInt32();
			_displaySolde=r.ReadBoolean();
			_soldeService=(decimal)r.ReadDouble();
			_creditRepas=r.ReadInt32();
			_finDroits=new DateTime(r.ReadInt64());
			_forceAccessAllowed=r.ReadBoolean();
			_message=r.ReadString();
			_countPassageOnReader=r.ReadInt32();
			_countPassageOnService=r.ReadInt32();
			complement=r.ReadString();
			
			int exists = r.ReadInt32();
			// Any flag other than 1 means absent, and the field then keeps whatever it held
			// before.
			if (exists == EXISTS)
			{
				_individu = new IndivInfoBase();
				_individu.Deserialize(stream);
			}

			exists = r.ReadInt32();
			if (exists == EXISTS)
			{
				_badge = new BadgeBase();
				_badge.Deserialize(stream);
			}
			
			if (_versionSerialisation>1)
				essaiNouveauChamp=r.ReadString();
			
			if (_versionSerialisation>2)
				_service=(Service)r.ReadInt32();
			
			if (_versionSerialisation>3)
				_alarmCreditRepas = r.ReadBoolean();
			
			if (_versionSerialisation>4)
                _dateRepasResa = new DateTime(r.ReadInt64());

			if (_versionSerialisation>5)
                _dateheureServeur = new DateTime(r.ReadInt64());


		}
		
		
		/// <summary>
		/// True only when the end of rights is later than 900 days ago; the constructor's default
		/// of 1000 days back gives false.
		/// </summary>
		public bool finDroitsExists()
		{
		    return _finDroits > DateTime.Now.AddDays(-900);
		}
		
		public bool creditRepasExists()
		{
		    return _creditRepas >= 0 ; 
		}


	    private string getActivatedStr(bool value)
	    {
	        if (value)
	            return "activé";
	        else
	            return "désactivé";
	    }
	        

		/// <summary>
		/// Picks a label in this order: the individual's NomPrenom if it is not empty, else "Badge
		/// jetable" with the badge number, else a label for a technical badge's function, else an
		/// empty string.
		/// </summary>
		public string GetBadgeTypeDisplay_Or_Nomprenom()
		{
	        string personneNom = "";
	        if (individu != null && individu.NomPrenom != "")
	            personneNom = individu.NomPrenom;
	        else
	        {
	            if (badge != null && badge.Type == BadgeType.BadgeJetable)
	                personneNom = "Badge jetable " + badge.num;

                else if (badge != null && badge.Type == BadgeType.BadgeTechnique)
	            {
	                switch(badge.Fonction)
	                {
	                    case BadgeFonction.FB_Compteur:
	                        personneNom = "Compteur";
	                        break;
	
	                    case BadgeFonction.FB_LaisserPasser:
	                        personneNom = "Laisser passer";
	                        break;
	
	                    case BadgeFonction.FB_ForcerRefus:
	                        personneNom = "Forcer refus";
	                        break;
	
	                    case BadgeFonction.FB_EssaiOuverture:
	                        personneNom = "Essai ouverture";
	                        break;
	
	                    case BadgeFonction.FB_CleControleDebit:
	                        personneNom = "Contrôle financier";
	                        break;
	
	                    case BadgeFonction.FB_CleControleAcces:
	                        personneNom = "Contrôle des horaires";
	                        break;
	
	                    case BadgeFonction.FB_CleControleReservation:
	                        personneNom = "Contrôle résa";
	                        break;

                        // Any other technical function keeps the empty label.
                        default:
                            break;
	                }
	            }
	        }
	        return personneNom;
            
		}

        /// <summary>
        /// Fills fixed sample values: a balance of 10.25, access allowed, and end of rights set to
        /// now.
        /// </summary>
        public void Test(IndivInfoBase v_individu, SendCheckAccesInfo v_input)
        {
            _individu = v_individu;
            _input = v_input;
            _soldeService = (decimal)10.25;
            _codeRetour = codeAcces.Passage_Autorise;
            _finDroits = DateTime.Now;
        }

	    /// <summary>
	    /// The line starts with a space before the prestation. The reader id appears only when no
	    /// individual is set, and the reservation date appears only for an allowed access in the
	    /// reservation service.
	    /// </summary>
	    public override string ToString()
	    {
	              
	        string s = "";
	        s += " " + _prestationDes;
	        s += " - " + codeAccesStr.toString(_codeRetour);
	        if (message != "")
	             s += " - " + message;
	        
	        if (_badge != null)
	          s += " - Badge " + _badge.num;
	        
	        if (_individu != null)
	          s += " - Individu : " + _individu.NomPrenom + " - Division : " + _individu.divisionDes;
	        
	        else if (_input != null)
	          s += " - Lecteur : " + _input.readerId;
	           
 
	        if (codeRetour == codeAcces.Passage_Autorise && service == Service.C_Reservation)
		         s += " - Repas réservé pour le " + dateRepasResa.ToString("dd/MM/yy");

	        
	        return s;
	    }
	    
	    public string ToStringFormat()
	    {
	              
	        string s = "";
	        // Each column is padded or cut to a fixed width of 12, 12, 22 and 23 characters, so
	        // successive lines align.
	        s += DMIString.padRightOrTrunc(_prestationDes, 12);

            if (_badge != null)
                s += " - " + DMIString.padRightOrTrunc(_badge.num.ToString(), 12);
            else
                s += " - " + DMIString.padRightOrTrunc("", 12);

	        if (_individu != null)
                s += " - " + DMIString.padRightOrTrunc(_individu.NomPrenom, 22);
            else if (_badge != null && _badge.Type == BadgeType.BadgeJetable)
            {
                s += " - " + DMIString.padRightOrTrunc("Badge jetable", 22);
            }
            else
                s += " - " + DMIString.padRightOrTrunc("", 22);

            // A refusal shows the code and message, plus messageLog when it is not empty; an
            // allowed access shows the meal date only in the reservation service.
            if (codeRetour != codeAcces.Passage_Autorise)
            {
                s += " - " + DMIString.padRightOrTrunc(codeAccesStr.toString(_codeRetour) + " " + message , 23);

                if (messageLog != string.Empty)
	                s += " - " + messageLog;
            }

	        else if (_service == Service.C_Reservation)
		        s += " - Repas réservé pour le " + _dateRepasResa.ToString("dd/MM/yy");


	        
			// For unknown, invalid or inapplicable badges, appends the raw badge string from the
			// request.
			if (_input != null && 
				(codeRetour == codeAcces.Badge_Inconnu || 
				codeRetour == codeAcces.Badge_Invalide || 
				codeRetour == codeAcces.Badge_Inapplicable))
				s+= " - Badge lu : " + _input.badge;


	        return s;
	    }
	    
	    
	    /// <summary>
	    /// Adds the amount, balance, meal credit and end of rights to ToString, each only when it
	    /// is positive, flagged for display, or present according to its Exists check.
	    /// </summary>
	    public string ToStringDetail()
	    {
		    string s = ToString();
		    
			if (montantRepas > 0)
			      s += " - Mt : "  + montantRepas;
			
	        if (displaySolde)
	            s += " - Solde : " + _soldeService;
	        
	        if (creditRepasExists())
	            s += " - Crédit repas : " + _creditRepas;
	        
	        
	        if (finDroitsExists())
	            s += " - Fin de droits : " + _finDroits.ToString("dd/MM/yy");
	        
	        return s;
	    }
	    
	    /// <summary>
	    /// Public and static because SendCheckAccesInfo writes this number as its own version
	    /// header.
	    /// </summary>
	    public static int _versionClassCheckAcces = 6;
		
		


	}
	
    /// <summary>
    /// Holds the reader, service and counter passage counts carried as "reader,service[,counter]"
    /// text.
    /// </summary>
    public class CountPassage
    {
        /// <summary>
        /// A missing or non-numeric part becomes 0, and the counter is parsed only when a third
        /// part exists. For example, "5" gives 5, 0 and -1, and "3,x,7" gives 3, 0 and 7.
        /// </summary>
        static public CountPassage countPassageFromString(string value)
        {
            string[] strTab = value.Split(new char[] {','});
            CountPassage countPassage = new CountPassage();
            try
            {
                countPassage.countPassageOnReader = int.Parse(strTab[0]);
            }
            catch
            {
                countPassage.countPassageOnReader = 0 ;
            }
            try
            {
                countPassage.countPassageOnService = int.Parse(strTab[1]);
            }
            catch
            {
                countPassage.countPassageOnService = 0 ;
            }
            if (strTab.Length > 2)
            {
                try
                {
                    countPassage.countPassageOnCompteur = int.Parse(strTab[2]);
                }
                catch
                {
                    countPassage.countPassageOnCompteur = 0;
                }
            }
            
            return countPassage;
        }
        
        public override string ToString()
        {
            // Always writes all three parts, so an unset counter goes out as -1, as in "3,0,-1",
            // and parses back to -1.
            return countPassageOnReader.ToString() + ',' + countPassageOnService.ToString() + ',' + countPassageOnCompteur.ToString();
        }
        
        public int countPassageOnReader; 
        public int countPassageOnService; 
        public int countPassageOnCompteur = -1; // If -1, it is not defined
    }
}
