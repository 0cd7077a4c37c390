/*
 * Event argument types whose values are fixed at construction and exposed read-only. They cover a
 * peripheral state change, a plain string, a raw badge with its peripheral, and a badge read with
 * reader, head number, error code and client-number flag. Periph.state builds a
 * StateChangeEventArgs each time its value changes.
 */
using System;

namespace MIVENIX
{
	public class StateChangeEventArgs : System.EventArgs
	{
		protected States _OldState;
		protected States _NewState;
		/// <summary>
		/// Takes the new state first and the previous state second.
		/// </summary>
		public StateChangeEventArgs(States newState, States old)
		{
			_NewState = newState;
			_OldState = old;
		}

		public States OldState
		{
			get
			{
				return _OldState;
			}
		}
		public States NewState
		{
			get
			{
				return _NewState;
			}
		}
	}
	public class StringEventArgs : System.EventArgs
	{
		protected string _s;

		public StringEventArgs(string vs)
		{
			_s = vs;
		}

        public string s
        {
            get
            {
                return _s;
            }
        }
    }
    public class NewBadgePeripEventArgs : System.EventArgs
    {
        protected string _badge;
        protected Periph _periph;

        public NewBadgePeripEventArgs(Periph vperiph, string vbadge)
        {
            _periph = vperiph;
            _badge = vbadge;
        }

        public string badge
        {
            get
            {
                return _badge;
            }
        }
        public Periph periph
        {
            get
            {
                return _periph;
            }
        }
    }
    public class BadgeEventArgs : System.EventArgs
    {
        private string _badge;

        private int _readerID;

        private int _readerHeadNum;

        /// <summary>
        /// Stays NotDefined unless the four-argument constructor sets it.
        /// </summary>
        private codeAcces _codeErreur = codeAcces.NotDefined;

        private bool _isBadgeNumClient;

        public string badge
        {
            get
            {
                return _badge;
            }
        }
        public int readerID
        {
            get
            {
                return _readerID;
            }
        }
        /// <summary>
        /// num tete du lecteur
        /// </summary>
        public int readerHeadNum
        {
            get
            {
                return _readerHeadNum;
            }
        }
        public codeAcces codeErreur
        {
            get
            {
                return _codeErreur;
            }
        }
        public bool isBadgeNumClient
        {
            get
            {
                return _isBadgeNumClient;
            }
        }

        /// <summary>
        /// Each constructor sets only its own arguments, and the rest keep 0, false or NotDefined;
        /// so BadgeEventArgs(string) reports reader 0.
        /// </summary>
        public BadgeEventArgs(string v_badge, int v_readerID)
        {
            _badge = v_badge;
            _readerID = v_readerID;
        }
        /// <summary>
        /// The type of the third argument picks this overload over the head-number one: a bool sets
        /// isBadgeNumClient, an int sets readerHeadNum.
        /// </summary>
        public BadgeEventArgs(string v_badge, int v_readerID, bool v_isBadgeNumClient)
        {
            _badge = v_badge;
            _readerID = v_readerID;
            _isBadgeNumClient = v_isBadgeNumClient;
        }
        public BadgeEventArgs(string v_badge)
        {
            _badge = v_badge;
        }
        public BadgeEventArgs(string v_badge, int v_readerID, int v_readerHeadNum)
            : this(v_badge, v_readerID)
        {
            _readerHeadNum = v_readerHeadNum;
        }
        /// <summary>
        /// Chains through the head-number constructor, so isBadgeNumClient stays false.
        /// </summary>
        public BadgeEventArgs(string v_badge, int v_readerID, int v_readerHeadNum, codeAcces v_codeErreur)
            : this(v_badge, v_readerID, v_readerHeadNum)
        {
            _codeErreur = v_codeErreur;
        }
        
    }
    /// <summary>
    /// Adds no members and offers only the reader and reader-plus-head constructors, so its error
    /// code stays NotDefined and isBadgeNumClient stays false.
    /// </summary>
    public class NewBadgeEventArgs : BadgeEventArgs
    {
        public NewBadgeEventArgs(string v_badge, int v_readerID)
            : base(v_badge, v_readerID)
        {
        }
        public NewBadgeEventArgs(string v_badge, int v_readerID,int v_readerHeadNum)
            : base(v_badge, v_readerID,v_readerHeadNum)
        {
        }
    }

}
