/*
 * Declares an individual id and an ArrayList of access prestations as private fields. Each of its
 * four SerializableDMI methods throws a plain Exception when called, so an instance cannot be
 * written to or read from a stream.
 */
using System;
using System.IO;
using System.Collections;
using DMI;

namespace MIVENIX
{
	public class IndividuAccesInfos:SerializableDMI
	{
		private	int _individuID;
		
		private ArrayList _accesPrestations;
		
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
