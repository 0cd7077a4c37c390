/*
 * Keeps an in-memory directory of person records and several sorted indexes over it: by name, ID,
 * badge, read badge and division designation. Within this class, add is the only place that fills
 * these indexes and clear empties them all, so new entry points must go through them to keep the
 * indexes in step with _individus. The list moves as a binary stream (header, count, then each
 * person's base record), optionally with a one-byte ACK per person. It can also move as a text
 * file with one toText line per person. The withoutPassageOK flag, true by default, hides people
 * whose passageOK is set from the division queries.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Collections;
using DMI;

namespace MIVENIX
{
    public class ListIndividuInfo : DMI.SerializableDMI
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

        const byte ACK = 0x06;
        private ArrayList _individus = new ArrayList();
        /// <summary>
        /// Exposes the live index, so changes made through it bypass add.
        /// </summary>
        public SortedList badgesLu { get { return _badgesLu; } }
        private SortedList _Names = new SortedList();
        public bool withoutPassageOK
        {
            set
            {
                this._withoutPassageOK = value;
            }
        }
        private SortedList _individusID = new SortedList();
        private SortedList _Badges = new SortedList();
        private SortedList _badgesLu = new SortedList();
        private SortedList _divisions = new SortedList();
        /// <summary>
        /// Carried in the stream header and round-tripped unchanged; clear does not reset it.
        /// </summary>
        private long _lastListIndividuMAJ_Ticks;
        private bool _withoutPassageOK = true;
        public ArrayList individus { get { return this._individus; } }
        public int count { get { return _individus.Count; } }
        /// <summary>
        /// Prefix search over the name index. An empty pattern returns the internal list itself,
        /// not a copy. Otherwise, for each key at least as long as the pattern, its first
        /// pattern.Length characters are lowercased and compared with the lowercased pattern.
        /// </summary>
        public ArrayList findIndividus(string pattern)
        {
            if (pattern == "")
                return this._individus;
            else
            {
                bool b = (pattern.IndexOf('\'') >= 0); // Si c'est le cas, il faut tester tous les résultats

                ArrayList list = new ArrayList();
                int start = pattern.Length;
                string p = pattern.ToLower();

                // Keys come in SortedList order, and the loop stops at the first key whose prefix
                // sorts after the pattern. For "du" over DUBOIS A, DUPONT J and MARTIN P, the
                // first two match and "ma" ends the scan. A pattern with an apostrophe skips this
                // early stop and scans every key.
                IList keys = this._Names.GetKeyList();
                for (int i = 0; i < keys.Count; i++)
                {
                    if (keys[i].ToString() == "N'DUPONT MARIE")
                        System.Threading.Thread.Sleep(1);

                    if (keys[i].ToString().Length >= start)
                    {
                        string s = keys[i].ToString().Substring(0, start).ToLower();

                        int c = s.CompareTo(p);
                        if (c == 0)
                            list.Add(this._Names.GetByIndex(i));
                        else if ((c > 0) && (!b))
                        {
                            break;
                        }
                    }
                }
                return list;
            }
        }

        /// <summary>
        /// Filters a list already chosen by the caller. A person is kept when the name starts with
        /// the pattern, which is case-sensitive unlike findIndividus, and, while withoutPassageOK
        /// is true, only if passageOK is false.
        /// </summary>
        public ArrayList findIndividusOfDivision(string pattern, IList individusOfDivision)
        {
            ArrayList list = new ArrayList();
            foreach (IndivInfoBase ii in individusOfDivision)
                if ((!this._withoutPassageOK) || (!ii.passageOK))
                    if (ii.NomPrenom.IndexOf(pattern) == 0)
                        list.Add(ii);
            
            return list;
        }

        /// <summary>
        /// Exact lookup on the badge index; null when the badge is not there.
        /// </summary>
        public IndivInfoBase findIndividu(string badge)
        {
            if (this._Badges.ContainsKey(badge))
                return (IndivInfoBase)this._Badges.GetByIndex(this._Badges.IndexOfKey(badge));
            else
                return null;
        }

        /// <summary>
        /// A read badge maps to the person most recently added with it.
        /// </summary>
        public IndivInfoBase findIndividuBybadgeLu(string badgeLu)
        {
            if (this._badgesLu.ContainsKey(badgeLu))
                return (IndivInfoBase)this._badgesLu.GetByIndex(this._badgesLu.IndexOfKey(badgeLu));
            else
                return null;
        }

        /// <summary>
        /// ID 0 is never indexed, so getIndividu(0) returns null.
        /// </summary>
        public IndivInfoBase getIndividu(int v_individuID)
        {
            if (this._individusID.ContainsKey(v_individuID))
                return (IndivInfoBase)this._individusID.GetByIndex(this._individusID.IndexOfKey(v_individuID));
            else
                return null;
        }
        
        /// <summary>
        /// A non-empty badge already in the index makes the call return without adding anything and
        /// without raising an error.
        /// </summary>
        public void add(IndivInfoBase v_indiv)
        {
            try
            {
                if (v_indiv.Badge != "" && (this._Badges.ContainsKey(v_indiv.Badge)))
                {
                    return;
                }
                // A person whose ID is already in the list is refused before any index is touched.
                if (v_indiv.ID != 0 && this._individusID.ContainsKey(v_indiv.ID))
                    throw new ArgumentException("ID " + v_indiv.ID.ToString() + " déjà présent");

                // From here the person is in _individus before any index; an empty badge or ID 0
                // keeps it out of that index but not out of the list.
                _individus.Add(v_indiv);
                try
                {
                    // On a name collision the key becomes name plus badge, e.g. "DUPONT JEAN
                    // AB34". With an empty badge the person stays out of the name index, so
                    // findIndividus only returns it for an empty pattern.
                    this._Names.Add(v_indiv.NomPrenom, v_indiv);
                }
                catch
                {
                    if (v_indiv.Badge != "")
                        this._Names.Add(v_indiv.NomPrenom + " " + v_indiv.Badge, v_indiv);
                }
                if (v_indiv.ID != 0)
                    this._individusID.Add(v_indiv.ID, v_indiv);
                if (v_indiv.Badge != "")
                    this._Badges.Add(v_indiv.Badge, v_indiv);

                // A read badge already held by someone else is reassigned to this person.
                if (v_indiv.badgeLuList.Count > 0)
                {
                    foreach (string s in v_indiv.badgeLuList)
                    
                        if (this._badgesLu.ContainsKey(s))
                            this._badgesLu[s] = v_indiv;
                        else
                            this._badgesLu.Add(s, v_indiv);
                    
                }
           
                // Each designation is stored once as a sorted key, including the empty string.
                if (!this._divisions.ContainsKey(v_indiv.divisionDes))
                    this._divisions.Add(v_indiv.divisionDes, v_indiv.divisionDes);
            }
            catch (Exception e)
            {
                // Every failure, the duplicate ID included, reaches the caller as a plain
                // Exception carrying the person's ToString and the inner message.
                throw new Exception("Erreur ajout individu " + v_indiv.ToString() + " : " + e.Message);
            }
        }

        /// <summary>
        /// Empties the list and every index but keeps _lastListIndividuMAJ_Ticks and
        /// withoutPassageOK.
        /// </summary>
        public void clear()
        {
            this._individus.Clear();
            this._Names.Clear();
            this._individusID.Clear();
            this._Badges.Clear();
            this._badgesLu.Clear();
            this._divisions.Clear();
        }

        /// <summary>
        /// Exact match on the designation, with the same passageOK filter as
        /// findIndividusOfDivision, in the order people were added.
        /// </summary>
        public ArrayList getIndividusOfDivision(string v_division)
        {
            ArrayList list = new ArrayList();
            foreach (IndivInfoBase ii in this.individus)
                if (ii.divisionDes == v_division)
                    if ((!this._withoutPassageOK) || (!ii.passageOK))
                        list.Add(ii);

            return list;
        }

        /// <summary>
        /// Returns the sorted key list of the division index.
        /// </summary>
        public IList getDivisionsDesignationList()
        {
            return this._divisions.GetKeyList();
        }

        #region SerializableDMI Members

        public void Serialize(Stream stream)
        {
            this.Serialize(stream, false, 0);
        }

        /// <summary>
        /// Writes version, update ticks and count, then each person through
        /// IndivInfoBase.Serialize(BinaryWriter). Only base fields go out, even for IndivInfoSolde
        /// entries. With waitACK the peer must answer one ACK byte per person before the next one
        /// is written.
        /// </summary>
        public void Serialize(Stream stream, bool waitACK, int timeoutACK_ms)
        {
            BinaryWriter Writer = new BinaryWriter(stream);
            BinaryReader ReaderACK = null;
            try
            {
                if (waitACK)
                {
                    ReaderACK = new BinaryReader(stream);
                }

                // The header carries _versionSerialisation, which an earlier Deserialize may have
                // set, while each person writes its own class version.
                Writer.Write(_versionSerialisation);
                Writer.Write(this._lastListIndividuMAJ_Ticks);
                Writer.Write(this._individus.Count);
                foreach (IndivInfoBase ii in this._individus)
                {
                    ii.Serialize(Writer);
                    if (waitACK)
                        doWaitACK(ReaderACK, timeoutACK_ms, ii);
                }
                Writer.Flush();
            }
            finally
            {
            }
        }

        /// <summary>
        /// Blocks on one byte from the stream. Any other value, the end of the stream or a read
        /// error is logged and rethrown, which stops Serialize.
        /// </summary>
        private void doWaitACK(BinaryReader readerACK, int timeoutACK_ms, IndivInfoBase ind)
        {
            try
            {
                if (readerACK.ReadByte() != ACK)
                    throw new Exception("Erreur communication (doWaitACK)");
            }
            catch (Exception e)
            {
                DMI.DMIConsoleCE.addLineIfDebug2("TimeOut doWaitACK " + e.Message);
                
                throw e;
            }
        }

        public void Deserialize(Stream stream)
        {
            Deserialize(stream, null);
        }

        public void Deserialize(Stream stream, ProgressDelegate progress)
        {
            Deserialize(stream, progress, false);
        }

        /// <summary>
        /// Appends to whatever the list already holds, since nothing is cleared first, and every
        /// record is read as a plain IndivInfoBase. With sendACK the ACK goes out as soon as a
        /// record is read, before add runs, so the peer is acknowledged even for a person that add
        /// then refuses.
        /// </summary>
        public void Deserialize(Stream stream, ProgressDelegate progress, bool sendACK)
        {
            BinaryReader Reader = new BinaryReader(stream);
            BinaryWriter Writer = null;
            if (sendACK)
                Writer = new BinaryWriter(stream);
            
            this._versionSerialisation = Reader.ReadInt32();
            this._lastListIndividuMAJ_Ticks = Reader.ReadInt64();
            // A negative count simply reads no records.
            int cnt = Reader.ReadInt32();
            DMI.DMIConsoleCE.addLineIfDebug2(" - ListIndividu.Deserialize : Nombre = " + cnt.ToString());
            for (int i = 0; i < cnt; i++)
            {
                IndivInfoBase ii = new IndivInfoBase();
                try
                {
                    ii.Deserialize(Reader);
                    if (sendACK)
                        Writer.Write(ACK);
                    add(ii);
                }
                catch (Exception e)
                {
                    // Any read or add failure is logged and rethrown with the inner message,
                    // ending the load; the people added so far stay in the list.
                    string e2 = "";
                    try
                    {
                        e2 = e.Message;
                    }
                    catch { }
                    DMI.DMIConsoleCE.addLine("Erreur ListIndividu.Deserialize " + e2);
                    throw new Exception("Erreur ListIndividu.Deserialize " + e2);
                }
                // The callback gets the total and the zero-based index after each person;
                // returning false aborts the load with an exception.
                if ((progress != null) && (!progress(cnt, i, string.Empty)))
                    throw new Exception("Arrêt du traitement");
            }
            DMI.DMIConsoleCE.addLineIfDebug2(" - Fin ListIndividu.Deserialize ");
        }
        #endregion

        /// <summary>
        /// Replaces the contents with one person per line. A line that fails to parse or that add
        /// rejects is skipped without notice, so one bad line does not stop the load.
        /// </summary>
        public void loadFromTextFile(string filename)
        {
            this.clear();
            System.IO.StreamReader sr = new StreamReader(filename);
            try
            {
                string line;
                while ((line = sr.ReadLine()) != null)
                {
                    try
                    {
                        this.add(new IndivInfoBase(line));
                    }
                    catch
                    { }
                }
            }
            finally
            {
                sr.Close();
            }
        }

        /// <summary>
        /// Overwrites the file with one toText line per person in list order, the layout
        /// loadFromTextFile reads back.
        /// </summary>
        public void saveToTextFile(string filename)
        {
            using (StreamWriter aStreamWriter = new StreamWriter(filename))
            {
                foreach (IndivInfoBase ii in this.individus)
                {
                    aStreamWriter.WriteLine(ii.toText());
                }
                aStreamWriter.Close();
            }
        }

        public long lastListIndividuMAJ_Ticks
        {
            get
            {
                return _lastListIndividuMAJ_Ticks;
            }
            set
            {
                _lastListIndividuMAJ_Ticks = value;
            }
        }

    }
}
