/*
 * Wraps one CheckAccesInfos for event handlers; it is set in the constructor and exposed
 * read-only.
 */
using System;
namespace MIVENIX
{
	public class CheckAccesInfosEventArgs : EventArgs
	{
		
		private CheckAccesInfos _checkAccesInfos;
		public  CheckAccesInfos checkAccesInfos
		{
			get { return _checkAccesInfos; }
		}

		public CheckAccesInfosEventArgs(CheckAccesInfos v_ca)
		{
			_checkAccesInfos = v_ca;
		}
	}
}
