/*
 * Holds one person's identity record and moves it between three forms. The paired Serialize and
 * Deserialize overloads write and read a binary record. toText builds a semicolon-separated text
 * line, and the string constructor parses it. clone copies the record field by field. The list of
 * read badges is kept in _badgeLuList and travels in the binary form only as the complement
 * string, which getComplement builds and setComplement parses. The two forms carry different
 * fields: the binary one has no division, regime or passage flag, the text one has no badge list
 * or photo date, and neither carries the photo bytes.
 */
using System;
using System.IO;

namespace MIVENIX
{
    public class IndivInfoBase : DMI.SerializableDMI
    {
        /// <summary>
        /// Starts at the class version; Deserialize overwrites it with the number read from the
        /// stream, while Serialize always writes _versionClass instead.
        /// </summary>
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
        public static int getVersionClass()
        {
            return _versionClass;
        }

        #region Variables membres
        protected int _ID;
        public int ID { get { return _ID; } set { _ID = value; } }
        
        protected string _NomPrenom = "";
        public string NomPrenom { get { return _NomPrenom; } set { _NomPrenom = value; } }
        protected string _Badge = "";
        public string Badge { get { return _Badge; } set { _Badge = value; } }

        protected bool _IsEleve;
        public bool IsEleve { get { return _IsEleve; } set { _IsEleve = value; } }
        protected bool _isForfait;
        public bool isForfait { get { return _isForfait; } set { _isForfait = value; } }
        protected int _regime;
        public int regime { get { return _regime; } set { _regime = value; } }
        protected int _division;
        public int division { get { return _division; } set { _division = value; } }
        protected string _divisionDes = "";
        public string divisionDes { get { return _divisionDes; } set { _divisionDes = value; } }
        protected byte[] _photo;


        /// <summary>
        /// Exposes the read-badge list as a DMI.Complement string: reading builds it from
        /// _badgeLuList, writing appends the parsed badges to that list.
        /// </summary>
        public string complement
        {
            get { return getComplement();  }
            set { setComplement(value);  }
        }

        private System.Collections.ArrayList _badgeLuList = new System.Collections.ArrayList();

        public System.Collections.ArrayList badgeLuList
        {
            get { return _badgeLuList; }
        }

        /// <summary>
        /// addOK becomes true when an equal entry is already in the list, and that is what skips
        /// the add, so each read badge is stored once through this method.
        /// </summary>
        public void addBadgeLu(string badgeLu)
        {
            bool addOK = false;
            foreach (string s in _badgeLuList)
            {
                if (s == badgeLu)
                    addOK = true;
            }

            if (!addOK)
                _badgeLuList.Add(badgeLu);
        }

        /// <summary>
        /// Empty or null input leaves the list untouched. Otherwise the badges_lu value is split on
        /// '|' and every piece is appended as is, without the duplicate check of addBadgeLu and
        /// without clearing entries already there; for "A1|B2" the two entries A1 and B2 are added.
        /// </summary>
        public void setComplement(string value)
        {
            if (value == "" || value == null || value == string.Empty)
                return;

            DMI.Complement comp = new DMI.Complement(value);
            string bl = "";

            if (comp.keyExists("badges_lu"))
                bl = comp.getValue("badges_lu");

            if (bl != "")
            {
                string[] bls = bl.Split('|');
                foreach (string s in bls)
                    this._badgeLuList.Add(s);
            }


        }

        /// <summary>
        /// Joins the list with '|' and stores it under the badges_lu key: entries A1 and B2 give
        /// the value "A1|B2", and an empty list gives an empty string, so no key is written at all.
        /// </summary>
        private string getComplement()
        {
            if (_badgeLuList.Count == 0)
                return "";
            else
            {
                string s = "";
                for (int i = 0; i < this._badgeLuList.Count; i++)
                {
                    if (s == "")
                        s = this._badgeLuList[i].ToString();
                    else
                        s = s + "|" + this._badgeLuList[i].ToString();
                }
                DMI.Complement comp = new DMI.Complement();
                comp.setValue("badges_lu", s);
                return comp.ToString();
            }

        }


        private string _message = "";
        public string message { get { return _message; } set { _message = value; } }


        protected System.DateTime _photoDate = OCSCommon.getNullDate();

        public byte[] photo
        {
            get { return _photo; }
            set { _photo = value; }
        }
        public DateTime photoDate
        {
            get { return _photoDate; }
            set { _photoDate = value; }
        }

        /// <summary>
        /// A person counts as having a photo as soon as photoDate differs from OCSCommon's null
        /// date, whether or not photo bytes are loaded.
        /// </summary>
        public bool havePhoto()
        {
            return !OCSCommon.isNullDate(this._photoDate);
        }

        protected bool _passageOK;
        public bool passageOK
        {
            get { return this._passageOK; }
            set { this._passageOK = value; }
        }

        protected IndividuAccesInfos _accesInfos = null;
        #endregion

        public IndivInfoBase()
        {
        }

        public IndivInfoBase(int v_id, string v_nomPrenom, string v_badge)
        {
            this._ID = v_id;
            this._NomPrenom = v_nomPrenom;
            this._Badge = v_badge;
        }

        /// <summary>
        /// Parses a line in the toText layout
        /// ID;Badge;NomPrenom;division;divisionDes;regime;IsEleve;isForfait[;message]. At least
        /// eight fields are needed or indexing throws, and a non-numeric ID, division or regime
        /// makes int.Parse throw. For "12;AB34;DUPONT JEAN;;3A;1;1;0" this gives ID 12, division 0
        /// (empty field), regime 1, IsEleve true, isForfait false and an empty message.
        /// </summary>
        public IndivInfoBase(string fromText)
        {
            string[] datas = fromText.Split(';');
            this._ID = int.Parse(datas[0]);
            this._Badge = datas[1];
            this._NomPrenom = datas[2];
            if (datas[3] != "")
                this._division = int.Parse(datas[3]);
            this._divisionDes = datas[4];
            if (datas[5] != "")
                this._regime = int.Parse(datas[5]);
            this._IsEleve = (datas[6] == "1");
            this._isForfait = (datas[7] == "1");
            if (datas.Length > 8)
                this._message = datas[8];

        }

        /// <summary>
        /// Writes the fields in the order the string constructor reads them, with the flags as
        /// numbers from DMIConvert.boolToInt. No field may contain ';', since the reader splits on
        /// it.
        /// </summary>
        public string toText()
        {
            return this._ID.ToString() + ";"
                + this._Badge.ToString() + ";"
                + this._NomPrenom.ToString() + ";"
                + this._division.ToString() + ";"
                + this._divisionDes.ToString() + ";"
                + this._regime.ToString() + ";"
                + DMI.DMIConvert.boolToInt(this._IsEleve).ToString() + ";"
                + DMI.DMIConvert.boolToInt(this._isForfait).ToString() + ";"
                + this._message;
        }

        /// <summary>
        /// Gives for example "DUPONT JEAN - Badge AB34".
        /// </summary>
        public override string ToString()
        {
            string[] data = { this._NomPrenom, this._Badge };
            return String.Join(" - Badge ", data);
        }

        #region SerializableDMI Members


        /// <summary>
        /// Flushes but does not dispose the writer, so the stream stays open for the caller;
        /// IndivInfoSolde overrides this to append its balances after the base record.
        /// </summary>
        public virtual void Serialize(Stream stream)
        {
            BinaryWriter Writer = new BinaryWriter(stream);
            Serialize(Writer);
            Writer.Flush();
        }

        public void Serialize(BinaryWriter writer)
        {
            // Record layout: class version, ID, name, badge, division designation, two flags,
            // complement, message, a photo marker and the photo date ticks.
            // Deserialize(BinaryReader) must read in exactly this order.
            writer.Write(_versionClass);
            writer.Write(this._ID);
            writer.Write(this._NomPrenom);
            writer.Write(this._Badge);
            writer.Write(this._divisionDes);
            writer.Write(this._IsEleve);
            writer.Write(this._isForfait);
            writer.Write(this.complement);

            // The message is cut to its first 200 characters, so a longer message comes back
            // shortened after a round trip.
            string s = this._message;
            if (this._message.Length > 200)
                s = this._message.Substring(0, 200);
            else
                s = this._message;
            writer.Write(s);


            // Marker 1 tells Deserialize that photo date ticks follow; this writer always sends
            // it, even for the null date.
            writer.Write(1);
            writer.Write(_photoDate.Ticks);

        }

        /// <summary>
        /// Leaves the reader undisposed so the stream remains usable; overridden by IndivInfoSolde
        /// to read its extra fields.
        /// </summary>
        public virtual void Deserialize(Stream stream)
        {
            BinaryReader Reader = new BinaryReader(stream);
            Deserialize(Reader);
        }

        public void Deserialize(BinaryReader reader)
        {
            // Stores the version read from the stream; the fields read next do not depend on it.
            this._versionSerialisation = reader.ReadInt32();
            this._ID = reader.ReadInt32();
            this._NomPrenom = reader.ReadString();
            this._Badge = reader.ReadString();
            this._divisionDes = reader.ReadString();
            this._IsEleve = reader.ReadBoolean();
            this._isForfait = reader.ReadBoolean();
            this.complement = reader.ReadString();

            this._message = reader.ReadString();


            // The ticks are read only when the marker is 1. Any exception while reading or
            // converting them is swallowed, and photoDate keeps its previous value.
            int entierPhoto = reader.ReadInt32();
            if (entierPhoto == 1)
            {
                try
                {
                    this._photoDate = new DateTime(reader.ReadInt64());
                }
                catch
                {
                }
            }

        }
        #endregion

        /// <summary>
        /// Copies the listed fields into this instance; _accesInfos is not among them. The photo
        /// bytes go into a new array, so later changes to one photo do not reach the other, and a
        /// null source photo leaves this photo as it was. Read badges come through the complement
        /// property, so they are appended to this list rather than replacing it.
        /// </summary>
        public void clone(IndivInfoBase source)
        {
            this._versionSerialisation = source._versionSerialisation;
            this._Badge = source._Badge;
            this._division = source._division;
            this._ID = source._ID;
            this._IsEleve = source._IsEleve;
            this._isForfait = source._isForfait;
            this._NomPrenom = source._NomPrenom;
            this._regime = source._regime;
            this._divisionDes = source._divisionDes;
            this._photoDate = source._photoDate;
            this.complement = source.complement;
            this._message = source._message;
            this._passageOK = source._passageOK;
            if (source._photo != null)
            {
                this._photo = new byte[source._photo.Length];
                for (int i = 0; i < source._photo.Length; i++)
                    this._photo[i] = source._photo[i];
            }
        }
    }
}
