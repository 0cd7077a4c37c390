using System;
using DMI;
using System.IO;
using System.Collections;

namespace MIVENIX
{
	/// <summary>
	/// permet de récupérer en parametre et/ou en sortie les infos de la réservation
	/// </summary>
    public class IndividuResaInfos : SerializableDMI
    {
		//valeurs a envoyer
		public IndivInfoBase individuInfos;
		public codeAcces codeRetour;

		private DateTime _dateheureServeur;
		/// <summary>
		/// heure du serveur
		/// </summary>
		public DateTime dateheureServeur
		{
			get { return _dateheureServeur; }
			set { _dateheureServeur = value; }
		}

		/// <summary>
		/// Must hold only ResaInfos; other types throw in the foreach casts.
		/// </summary>
		public ArrayList resas = new ArrayList(); //contient obligatoirement des ResaInfos

		/// <summary>
		/// Fills only entries whose reader is 0, leaving explicit values intact.
		/// </summary>
		public void setLecteurIfNotSetted(int lecteurID)
		{
			foreach (ResaInfos ri in resas)
				if (ri.lecteur == 0)
					ri.lecteur = lecteurID;
		}

		#region Serialisation
		/// <summary>
		/// Version 2 adds the server time at the end; version 1 peers stop after the individual
		/// info.
		/// </summary>
		static int _versionClass = 2;

		public void Deserialize(Stream stream)
		{
			BinaryReader reader = new BinaryReader(stream);

			_versionSerialisation = reader.ReadInt32();

			this.codeRetour = (codeAcces)reader.ReadInt32();

			// Deserialize appends to resas without clearing it, so reusing an instance accumulates
			// entries.
			int nb = reader.ReadInt32();
			int i;
			ResaInfos ri;
			for (i = 0; i < nb; i++)
			{
				ri = new ResaInfos();
				ri.Deserialize(reader);
				this.resas.Add(ri);
			}

			// Presence flag is an int, 1 for present; any other value means absent.
			bool hasinfosindiv = (reader.ReadInt32()==1);
			if (hasinfosindiv)
			{
				this.individuInfos = new IndivInfoBase();
				this.individuInfos.Deserialize(reader);
			}

			// Must match the write condition below or the stream misaligns.
			if(_versionSerialisation > 1)
				_dateheureServeur = new DateTime(reader.ReadInt64());
		}

		public void Serialize(Stream stream)
		{
			BinaryWriter writer = new BinaryWriter(stream);

			writer.Write(getVersionSerialisation());

			writer.Write((int)this.codeRetour);

			writer.Write(this.resas.Count);
			foreach (ResaInfos ri in this.resas)
				ri.Serialize(writer);

			if (individuInfos == null)
				writer.Write(0);
			else
			{
				writer.Write(1);
				individuInfos.Serialize(writer);
			}

			if(_versionSerialisation > 1)
			{
				// An unset server time is replaced by now before sending.
				if(DMIDateTime.isNull(_dateheureServeur))
				    _dateheureServeur = DateTime.Now;
				writer.Write(_dateheureServeur.Ticks);
			}
			writer.Flush();
		}

		/// <summary>
		/// permet de récupérer la version de la classe en cours d'utilisation pour la serialisation
		/// </summary>
		/// <returns></returns>
		public int getVersionSerialisation()
		{
			return _versionSerialisation;
		}

		/// <summary>
		/// permet de passer la version pour la serialisation sur l'ancienne pour la compatibilité
		/// </summary>
		/// <param name="value">version de la class à envoyer pour la serialisation</param>
		public void setVersionSerialisation(int value)
		{
			_versionSerialisation = value;
		}

		/// <summary>
		/// Defaults to the current class version; setVersionSerialisation can lower it for older
		/// peers.
		/// </summary>
		private int _versionSerialisation = _versionClass;
		#endregion
	}
}
