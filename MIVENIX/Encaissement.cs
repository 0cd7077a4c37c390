/*
 * Records a pre-payment: the individual, the amount, the payment mode, the service and the
 * sub-service. Serialize writes them in binary as int, double, int, int, int, and Deserialize must
 * read them in exactly that order. The amount crosses the stream as a double.
 */
using System;

namespace MIVENIX
{
	[Serializable()]
	public class Encaissement:DMI.SerializableDMI
	{
		public int individu;
		public decimal montant;
		public enum Mode { unknown, cheque, CB, espece}
		public Mode mode=Mode.unknown;
		public Service service;
		public int sous_service;

		#region Méthodes SerializableDMI Membres

		public void Deserialize(System.IO.Stream stream)
		{
			System.IO.BinaryReader br = new System.IO.BinaryReader(stream);
			individu = br.ReadInt32();
			montant = (decimal)br.ReadDouble();
			// Mode and Service are cast from raw ints without range checks, so a number outside
			// either enum still deserializes.
			mode=(Mode)br.ReadInt32();
			service = (Service)br.ReadInt32();
			sous_service = br.ReadInt32();
		}

		public void Serialize(System.IO.Stream stream)
		{
			System.IO.BinaryWriter bw = new System.IO.BinaryWriter(stream);
			bw.Write(individu);
			bw.Write((double)montant);
			bw.Write((int)mode);
			bw.Write((int)service);
			bw.Write(sous_service);
			// Flushes without disposing the writer, so the stream stays open for whatever the
			// caller writes next.
			bw.Flush();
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
