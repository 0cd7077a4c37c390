/*
 * Adds per-service account balances to a person record. Each SoldeService holds one balance for a
 * service and sub-service pair and writes itself as a fixed binary record. IndivInfoSolde keeps an
 * array of them and answers balance queries over it. It extends the base Stream serialization by
 * appending the balance count, each balance, a return code and NPreEncaissement after the base
 * record. Those extra fields travel only through the Stream overloads; the BinaryWriter and
 * BinaryReader overloads inherited from IndivInfoBase carry the base record alone.
 */
using System.Collections.Generic;
using System.IO;

namespace MIVENIX
{
    public class SoldeService : DMI.SerializableDMI
    {
        private int _versionSerialisation = _versionClass;
        public void setVersionSerialisation(int value)
        {
            this._versionSerialisation = value;
        }
        public int getVersionSerialisation()
        {
            return _versionSerialisation;
        }
        private static int _versionClass = 1;

        public Service service;
        public int sous_service;
        public decimal solde;
        public int creditPassage;
        public bool prepaiement;

        #region SerializableDMI Members

        public void Deserialize(Stream stream)
        {
            BinaryReader Reader = new BinaryReader(stream);
            Deserialize(Reader);
        }

        public void Serialize(Stream stream)
        {
            BinaryWriter Writer = new BinaryWriter(stream);
            Serialize(Writer);
            Writer.Flush();
        }

        public void Deserialize(BinaryReader reader)
        {
            this._versionSerialisation = reader.ReadInt32();
            // Any int is accepted by this cast, even one that matches no named Service member.
            this.service = (Service)reader.ReadInt32();
            this.sous_service = reader.ReadInt32();
            this.solde = (decimal)reader.ReadDouble();
            this.creditPassage = reader.ReadInt32();
            this.prepaiement = reader.ReadBoolean();
        }

        /// <summary>
        /// Field order must match Deserialize(BinaryReader). The balance goes on the wire as a
        /// double, so it comes back through a double conversion rather than as an exact decimal.
        /// </summary>
        public void Serialize(BinaryWriter writer)
        {
            writer.Write(_versionClass);
            writer.Write((int)this.service);
            writer.Write(this.sous_service);
            writer.Write((double)solde);
            writer.Write(this.creditPassage);
            writer.Write(this.prepaiement);
        }

        #endregion
    }
  

    public class IndivInfoSolde : IndivInfoBase, DMI.SerializableDMI
    {
        /// <summary>
        /// Null until set or deserialized; every query below treats null as having no balances.
        /// </summary>
        private SoldeService[] _soldeServices = null;

        public codeAcces codeRetour;
        public int NPreEncaissement;

        /// <summary>
        /// Uses sub-service 1 for a flat-rate (isForfait) person and 2 otherwise; 0 when
        /// soldeServices is null.
        /// </summary>
        public decimal soldeResto
        {
            get
            {
                decimal solde = 0;
                foreach (SoldeService ss in _soldeServices ?? new SoldeService[0])
                {
                    if (ss.service == Service.C_Restauration)
                        if (this._isForfait && ss.sous_service == (int)FORFAIT_OR_TICKET.forfait)
                            solde += ss.solde;
                        else if (!this._isForfait && ss.sous_service == (int)FORFAIT_OR_TICKET.ticket)
                            solde += ss.solde;
                            
                }
                return solde;
            }
        }

        /// <summary>
        /// Returns the first restaurant entry with the flat-rate sub-service, whereas soldeResto
        /// adds up every matching entry; 0 when none is found.
        /// </summary>
        public decimal soldeForfait
        {
            get
            {
                foreach (SoldeService ss in _soldeServices ?? new SoldeService[0])
                {
                    if ((ss.service == Service.C_Restauration) && (ss.sous_service == (int)FORFAIT_OR_TICKET.forfait))
                        return ss.solde;
                }
                return 0;
            }
        }

        /// <summary>
        /// Same lookup as soldeForfait but for the ticket sub-service.
        /// </summary>
        public decimal soldeTicket
        {
            get
            {
                foreach (SoldeService ss in _soldeServices ?? new SoldeService[0])
                {
                    if ((ss.service == Service.C_Restauration) && (ss.sous_service == (int)FORFAIT_OR_TICKET.ticket))
                        return ss.solde;
                }
                return 0;
            }
        }

        /// <summary>
        /// Returns the first entry matching both keys, or null when none matches or the array is
        /// null, so callers must check for null.
        /// </summary>
        public SoldeService soldeService(Service service, int sous_service)
        {
            if (this._soldeServices != null)
            {
                foreach (SoldeService ss in _soldeServices)
                {
                    if ((ss.service == service) && (ss.sous_service == sous_service))
                        return ss;
                }
            }
            return null;
        }

        public SoldeService[] soldeServices
        {
            get { return _soldeServices; }
            set { this._soldeServices = value; }
        }

        /// <summary>
        /// The base record is written first through the inherited BinaryWriter overload, then the
        /// count, where a null array is written as count 0.
        /// </summary>
        public override void Serialize(Stream stream)
        {
            BinaryWriter Writer = new BinaryWriter(stream);

            Serialize(Writer);

            int nb = 0;
            if (this._soldeServices != null)
                nb = this._soldeServices.Length;
            Writer.Write(nb);
            if (this._soldeServices != null)
            {
                foreach (SoldeService ss in this._soldeServices)
                    ss.Serialize(Writer);
            }
            Writer.Write((int)this.codeRetour);
            Writer.Write(this.NPreEncaissement);

            Writer.Flush();
        }

        /// <summary>
        /// Reads back in the order Serialize(Stream) wrote. A count of 0 yields an empty array, not
        /// null, so a null array does not survive a round trip.
        /// </summary>
        public override void Deserialize(Stream stream)
        {
            BinaryReader Reader = new BinaryReader(stream);

            Deserialize(Reader);
            int nb = Reader.ReadInt32();
            // A negative count is rejected with InvalidDataException before any balance is read.
            if (nb < 0)
                throw new InvalidDataException("Nombre de soldes invalide : " + nb.ToString());
            List<SoldeService> soldes = new List<SoldeService>();
            for (int k = 0; k < nb; k++)
            {
                SoldeService ss = new SoldeService();
                ss.Deserialize(Reader);
                soldes.Add(ss);
            }
            this._soldeServices = soldes.ToArray();
            this.codeRetour = (codeAcces)Reader.ReadInt32();
            this.NPreEncaissement = Reader.ReadInt32();
        }

        /// <summary>
        /// NPreEncaissement starts at -1 rather than 0.
        /// </summary>
        public IndivInfoSolde()
        {
            this.NPreEncaissement = -1;
        }

    }
}
