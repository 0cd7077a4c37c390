/*
 * Base type for a peripheral, holding its identity, service, connection text, type, state and
 * connection times. Setting state to a different value raises OnStateChange with the new and old
 * states. Setting connexionInfo goes through the virtual setconnexionInfo, so subclasses such as
 * TouchPanel can parse it. Config load and save are overridable and do nothing here, and test
 * reports success.
 */
using System;

namespace MIVENIX
{
	public class Periph
	{
		/// <summary>
		/// Each member has an explicit number, so reordering the list keeps their values.
		/// </summary>
		public enum type
		{
			JKP = 0
			,HC96 = 1
			,HC97 = 2
			,SOG = 3
			,Imp_Ticket = 4
			,Stylo_Symbol = 5
			,Stylo_Formula = 6
			,Lect_Cheque_Dassault = 7
			,Lect_Cheque_Monetel = 8
			,Platine = 9
			,Compteur = 10
			,PCCaf = 11
			,Lect_Cheque_Ingenico = 12
            ,Lect_carte_puce = 13
            ,HandKey = 14
            ,Prox = 15
            ,ComPortIn = 16
            ,handKey_RS232 = 17
            ,HC2008 = 18 // added pour affectation d'un second mode d'utilisation 
            ,HC97_2_prestations=19// lecteur horloge 97 sur 2 prestation (petit dejeuner et midi)
            ,Prox_STID_BiTechno = 20// lecteur de proximité Bitechno
            ,Prox_STID_Applicam = 21// lecteur de proximité Applicam
            ,MyFare_STID_RS232 = 22// lecteur MyFare
            ,TouchPanel = 23 // lecteur de type PC avec touchScreen
		}

		// variables

		protected int _id;
        /// <summary>
        /// Starts empty, so ToString and ToStringDetails have text before a name is assigned.
        /// </summary>
        protected string _name = "";
        protected Service _service = Service.C_Restauration;
        protected string _connexionInfo = "";

        protected type _type;
        protected States _state;
        protected DateTime _lastConnection;
        protected DateTime _lastConnectedOK;
     

        /// <summary>
        /// Raises the event only when a handler is attached.
        /// </summary>
        protected virtual void StateChange(StateChangeEventArgs e)
        {
            if (OnStateChange != null)
            {
                OnStateChange(this, e);
            }
        }
        public event EventHandler<StateChangeEventArgs> OnStateChange;

		//accesseurs
		public int Id
		{
			get
			{
				return _id;
			}
			set
			{
				_id = value;
			}
		}

		public string name
		{
			get
			{
				return _name;
			}
			set
			{
				_name = value;
			}
		}

        public Service service
        {
            get
            {
                return _service;
            }
            set
            {
                _service = value;
            }
        }
        public Periph.type typePeriph
        {
            get
            {
                return _type;
            }
            set
            {
                _type = value;
            }
        }
        public DateTime lastConnection
        {
            get
            {
                return _lastConnection;

            }
            set
            {
                _lastConnection = value;
            }
        }
        public DateTime lastConnectedOK
        {
            get
            {
                return _lastConnectedOK;
            }
            set
            {
                _lastConnectedOK = value;
            }
        }
        // ip:port,PCSC, COM1, LPT1 ...
        public string connexionInfo
        {
            get
            {
                return _connexionInfo;
            }
            set
            {
                // Routed through the virtual method so that a subclass sees each assignment; the
                // initial empty value does not pass through it.
                setconnexionInfo(value);
            }
        }
        protected virtual void setconnexionInfo(string value)
        {
            _connexionInfo = value;
        }
        public States state
        {
            get
            {
                return _state;
            }
            set
            {
                // Setting the same value raises nothing. The field is updated before the event, so
                // handlers that read state see the new value.
                if (value != _state)
                {
                    States oldState = _state;
                    _state = value;
                    StateChange(new StateChangeEventArgs(value, oldState));
                }
            }
        }

        /// <summary>
        /// Leaves Id at 0 and typePeriph at JKP, the enum's 0 value.
        /// </summary>
        public Periph()
        {
        }
		public Periph( int v_id)
		{
			_id = v_id;
		}
        /// <summary>
        /// Duplex Id code value "01" "02" "03" "51" "52" ...
        /// </summary>
        /// <returns></returns>
        public string getDuplexIniSection()
        {
            // Pads to two digits without truncating: Id 1 gives "01", 51 gives "51" and 123 gives
            // "123".
            return Id.ToString().PadLeft(2, '0');
        }

        /// <summary>
        /// Virtuelle
        /// </summary>
        /// <param name="Fini"></param>
        public virtual void loadConfigFromDuplexIni(DMI.IniFile fini)
        {

        }
        /// <summary>
        /// Virtuelle
        /// </summary>
        /// <param name="Fini"></param>
        public virtual void saveConfigToDuplexIni(DMI.IniFile fini)
        {

        }
        /// <summary>
        /// Virtuelle
        /// </summary>
        /// <returns></returns>
        public virtual bool test()
        {
            return true;
        }

        public override string ToString()
        {
            // Gives "Id - name", for example "3 - " when no name is set.
            return Id.ToString() + " - " + _name.ToString();
        }
        public virtual string ToStringDetails()
        {
            // Appends the enum member name of typePeriph.
            return Id.ToString() + " - " + _name.ToString() + " - " + this.typePeriph.ToString();
        }
	}
}
