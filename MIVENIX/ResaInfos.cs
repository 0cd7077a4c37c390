using System;
using System.IO;
using DMI;

namespace MIVENIX
{
	/// <summary>
	/// permet de récupérer en parametre et/ou en sortie les infos de la réservation
	/// </summary>
	public class ResaInfos : SerializableDMI
	{
		//valeurs a envoyer
		public int id_web;
		/// <summary>
		/// Field order in Serialize and Deserialize must match exactly; montant and individu are
		/// not serialized.
		/// </summary>
		public Int64 id_ocs;
		public int individu;
		public int prestation;
		public DateTime jourReserved;
		public DateTime jourOfResa;
		public int repas;
		//valeurs retournées
		public codeAcces codeRetour = codeAcces.NotDefined;//enregistrement non demandé

		public int lecteur;
		public bool enregistrer;
		public bool doDelete;

		public decimal montant;

		public string ToStringDetail()
		{
			if (enregistrer)
				return "Repas réservé pour le " + jourReserved.ToString("dddd dd MMMM") + " - Prestation : " + prestation.ToString() + " - IndividuID : " + individu.ToString();
			else
				return "Non réservé : " + codeRetour.ToString() + " (" + jourReserved.ToString("dddd dd MMMM") + " - Prestation : " + prestation.ToString() + " - IndividuID : " + individu.ToString() + ")";
		}

		public override string ToString()
		{
			if (doDelete)
				return "Demande de suppression de la réservation : " + jourReserved.ToString("dddd dd MMMM");
			else if (enregistrer && codeRetour == codeAcces.Passage_Autorise)
				return "Repas réservé pour le " + jourReserved.ToString("dddd dd MMMM");
			else
			{
				if (codeRetour == codeAcces.NotDefined)
					return "Demande enregistrée pour le : " + jourReserved.ToString("dddd dd MMMM");
				else
					return "Non réservé : " + codeRetour.ToString() + " (" + jourReserved.ToString("dddd dd MMMM") + ")";
			}
		}

		#region Serialisation
		static int _versionClass = 1;

		/// <summary>
		/// Written as the first int; a peer reads it back, but field layout does not depend on it.
		/// </summary>
		private int _versionSerialisation = _versionClass;

		public void Deserialize(BinaryReader reader)
		{
			_versionSerialisation = reader.ReadInt32();
			id_ocs = reader.ReadInt64();
			id_web = reader.ReadInt32();
			codeRetour = (codeAcces)reader.ReadInt32();
			enregistrer = reader.ReadBoolean();
			doDelete = reader.ReadBoolean();
			// Dates travel as Ticks, so Kind is lost and they come back Unspecified.
			jourOfResa = new DateTime(reader.ReadInt64());
			jourReserved = new DateTime(reader.ReadInt64());
			lecteur = reader.ReadInt32();
			prestation = reader.ReadInt32();
			repas = reader.ReadInt32();
		}

		public void Deserialize(Stream stream)
		{
			BinaryReader reader = new BinaryReader(stream);
			Deserialize(reader);
		}

		public void Serialize(BinaryWriter writer)
		{
			writer.Write(getVersionSerialisation());
			writer.Write(id_ocs);
			writer.Write(id_web);
			writer.Write((int)codeRetour);
			writer.Write(enregistrer);
			writer.Write(doDelete);
			writer.Write(jourOfResa.Ticks);
			writer.Write(jourReserved.Ticks);
			writer.Write(lecteur);
			writer.Write(prestation);
			writer.Write(repas);
		}

		public void Serialize(Stream stream)
		{
			// The writer is not disposed, so the stream stays open for the caller.
			BinaryWriter writer = new BinaryWriter(stream);
			Serialize(writer);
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
		#endregion

	}
}
