/*
 * Declares one prestation's access rights as private fields: id, forfait and post-payment flags,
 * meal credit, end of rights as an int, weekly allowed and used passage counts, per-day access
 * flags and suspension. Each of its four SerializableDMI methods throws a plain Exception when
 * called.
 */
using System;
using System.IO;
using DMI;
namespace MIVENIX
{
	public class IndividuAccesPrestation:SerializableDMI
	{
		private int _prestationID;
		
		private bool _isForfait;
		private bool _postpaiement;
		
		private int _creditRepas;
		private int _finDroit;
		
		private int _NPassagesAutorisedSemaines;
		private int _NPassagesDoneSemaines;
		
		private bool[] _jourAcces;
		
		private bool _suspended;
		
		#region Implémentation de SerializableDMI

		public void Deserialize(Stream stream)
		{
			throw new Exception("The method or operation is not implemented.");
		}

		public void Serialize(Stream stream)
		{
			throw new Exception("The method or operation is not implemented.");
		}

		public int getVersionSerialisation()
		{
			throw new Exception("The method or operation is not implemented.");
		}
		

		public void setVersionSerialisation(int value)
		{
			throw new Exception("The method or operation is not implemented.");
		}
		
		#endregion
	}
}
