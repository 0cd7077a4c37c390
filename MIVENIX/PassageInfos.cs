/*
 * Records one badge passage with its badge, time, user, prestation, service, count, reader and
 * manual, forced and emergency flags. It moves through a stream as a version number followed by
 * the fields in a fixed order; ident is never written.
 */
using System;
using System.IO;

using DMI;

namespace MIVENIX
{
	/// <summary>
	/// Description résumée de PassageInfos.
	/// </summary>
	public class PassageInfos : SerializableDMI
	{
	
		public string badge = "";
		public string ident = "";
		public DateTime jourHeure= DateTime.Now;
		
		public int userID;
		public int prestation;
		public Service service;
		public int count;
		public bool isManuel;
		public int readerID;
		public bool isForced;
		public bool isSecours;

		private int _versionSerialisation = _versionClass;

		public PassageInfos()
		{
		}



		/// <summary>
		/// Reads the fields in the order Serialize writes them, and the version read replaces this
		/// object's own. isSecours is read only above version 1; otherwise it keeps its previous
		/// value.
		/// </summary>
		public void Deserialize(Stream stream) 
		{

			BinaryReader r = new BinaryReader(stream);
			_versionSerialisation=r.ReadInt32();
			badge=r.ReadString();
			count=r.ReadInt32();
			isForced=r.ReadBoolean();
			isManuel=r.ReadBoolean();
			jourHeure = new DateTime(r.ReadInt64());
			prestation=r.ReadInt32();
			readerID=r.ReadInt32();
			service=(Service)r.ReadInt32();
			userID=r.ReadInt32();
			if (_versionSerialisation>1)
				isSecours=r.ReadBoolean();
			
		}
		
		public void Serialize(Stream stream) 
		{
			BinaryWriter w = new BinaryWriter(stream);
			// Writes this object's version, which also gates isSecours: after
			// setVersionSerialisation(1) the record ends at userID.
			w.Write(getVersionSerialisation());
		

			w.Write(badge);
			w.Write(count);
			w.Write(isForced);
			w.Write(isManuel);
			w.Write(jourHeure.Ticks);
			w.Write(prestation);
			w.Write(readerID);
			w.Write((int)service);
			w.Write(userID);
			if (_versionSerialisation>1)
				w.Write(isSecours);
			w.Flush();
			
		}
		
		
		public int getVersionSerialisation()
		{
			return _versionSerialisation;
		}
		
		public void setVersionSerialisation(int value)
		{
			_versionSerialisation = value;
		}

		
		static int _versionClass = 2;
	}
}
