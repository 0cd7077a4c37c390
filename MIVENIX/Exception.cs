/*
 * AccesException carries an access code and optional info for a refusal. ReturnException carries
 * nothing. CheckAccesEventArgs reports an access result for a reader.
 */
using System;

namespace MIVENIX
{
    public class AccesException : System.Exception
    {
        public codeAcces Code;

        public string info = "";

        /// <summary>
        /// The message is the enum member name, and info stays empty.
        /// </summary>
        public AccesException(codeAcces codeAcces)
            : base(codeAcces.ToString())
        {
            Code = codeAcces;
        }
        public AccesException(codeAcces codeAcces, string v_info)
            :
            base(codeAccesStr.toString(codeAcces) + " : " + v_info + "")
        {
            info = v_info;
            Code = codeAcces;
        }
    }

    public class ReturnException : System.Exception
    {
        public ReturnException()
        {
        }
    } 

	public class CheckAccesEventArgs : System.EventArgs
	{
		private int _readerID;

		private codeAcces _codeRetour;
		public int readerID
		{
			get
			{
				return _readerID;
			}
		}

		public codeAcces codeRetour
		{
			get
			{
                return _codeRetour;
            }
        }
		public CheckAccesEventArgs( codeAcces v_codeRetour, int v_readerID)
		{
			_codeRetour = v_codeRetour;
			_readerID = v_readerID;
		}

    }
}
