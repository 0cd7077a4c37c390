/*
 * Stores a list of site ids and moves it through a stream as a version number, a count and that
 * many Int32 values.
 */
using System.Collections.Generic;
using System.IO;

namespace MIVENIX
{
	/// <summary>
	/// Description résumée de BadgesGeneralParams.
	/// </summary>
	public class BadgesGeneralParams : DMI.SerializableDMI
	{
		public int[] sites;

		
		private int _versionSerialisation = _versionClass;
		
		public int getVersionSerialisation()
		{
			return _versionSerialisation;
		}
		
		public void setVersionSerialisation(int value)
		{
			_versionSerialisation = value;
		}

		public void Deserialize(Stream stream) 
		{
			BinaryReader r = new BinaryReader(stream);
			_versionSerialisation=r.ReadInt32();
			if (_versionSerialisation>0)
			{
				int len=r.ReadInt32();
				// A negative count is rejected before any value is read.
				if (len<0)
					throw new InvalidDataException("Invalid sites count: " + len);
				List<int> list = new List<int>();
				for (int i=0; i<len; i++)
					list.Add(r.ReadInt32());
				sites = list.ToArray();
			}
		}
		
		public void Serialize(Stream stream) 
		{
			BinaryWriter w = new BinaryWriter(stream);
			// Writes the class version rather than _versionSerialisation. A null sites array goes
			// out as count 0 and is read back as an empty array, not null.
			w.Write(_versionClass);
			if (sites!=null)
			{
				w.Write(sites.Length);
				for (int i=0; i<sites.Length; i++)
					w.Write(sites[i]);
			}
			else
				w.Write(0);
			w.Flush();
		}
		
		
		public void saveToFile()
		{
		}
		
		public void loadfromFile()
		{
		}

		
		static int _versionClass = 1;
	}
}
