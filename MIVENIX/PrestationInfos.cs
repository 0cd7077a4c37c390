/*
 * Loads a prestation's id, service and weekly access rules from one Complement key/value string.
 * Of its SerializableDMI methods only Deserialize does work; the other three throw a plain
 * Exception.
 */
using System;
using System.IO;
using DMI;

namespace MIVENIX
{
	public class PrestationInfos:SerializableDMI
	{
		private int _id;
		private Service _service;
		private AccesHebdo _accesHebdo;

		#region Implémentation de SerializableDMI

		public void Deserialize(Stream stream)
		{
			BinaryReader r = new BinaryReader(stream);
			// No version header precedes the string. Each absent key leaves its field at its
			// default, and a non-numeric id or service makes int.Parse throw.
			Complement cplt = new Complement(r.ReadString()); 
			if (cplt.keyExists("id"))
				_id=int.Parse(cplt.getValue("id"));
			if (cplt.keyExists("service"))
				_service=(Service)int.Parse(cplt.getValue("service"));
			if (cplt.keyExists("accesHebdo"))
				_accesHebdo = new AccesHebdo(cplt.getValue("accesHebdo"));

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
