using System;
using System.Collections.Generic;
using DMI;

namespace MIVENIX
{
    /// <summary>
    /// Passage count for one reader. -1 means never set.
    /// </summary>
    public class PassageCompteurOnreader
    {
        public int readerID;
        public int count = -1;
        public PassageCompteurOnreader(int v_readerID)
        {
            readerID = v_readerID;
        }
    }
    public class PassageCompteurOnreaderList
    {
        public int getCount()
        {
            int l_count = 0;
            foreach (KeyValuePair<int, PassageCompteurOnreader> read in _passageOnreaderList)
                l_count += read.Value.count;
            return l_count;
        }
        /// <summary>
        /// An unknown reader counts as 0.
        /// </summary>
        public int getCount(int v_readerID)
        {
            if (_passageOnreaderList.ContainsKey(v_readerID))
                return _passageOnreaderList[v_readerID].count;
            return 0;
        }
        public int getCount(List<int> v_readersID)
        {
            int l_count = 0;
            foreach(int l_readerID in v_readersID)
                 l_count+=getCount(l_readerID);
            return l_count;
        }

        /// <summary>
        /// Creates the entry on first use, then overwrites the count rather than adding to it.
        /// </summary>
        public void setValue(int v_readerID, int v_count)
        {
            if (!_passageOnreaderList.ContainsKey(v_readerID))
                _passageOnreaderList.Add(v_readerID, new PassageCompteurOnreader(v_readerID));
            _passageOnreaderList[v_readerID].count = v_count;
        }
        Dictionary<int, PassageCompteurOnreader> _passageOnreaderList = new Dictionary<int, PassageCompteurOnreader>();
    }
    /// <summary>
    /// Caches passage counts per reader for one service and reloads them only when a newer passage
    /// ID appears or another day is asked.
    /// </summary>
    public class PassageCompteur
    {
        DataConnectionOCS _dataconnection;

        List<int> _lecteursIDInCount;

        PassageCompteurOnreaderList _passageOnreaderList;

        /// <summary>
        ///ex: Service.C_Restauration
        /// </summary>
        Service _service = Service.C_Restauration;

        /// <summary>
        /// Never read.
        /// </summary>
        int _currentCountOnService = -1;

        /// <summary>
        /// si true effcetuer une regul en cas de nouveaux passages
        /// </summary>
        bool _withPassageRegul = true;

        long _lastPassageID = 0;

        DateTime _jourCompte;

        public PassageCompteur(DataConnectionOCS vdataconnection, Service v_service, List<int> v_lecteursIDInCount)
        {
            _dataconnection = vdataconnection;
            _service = v_service;
            _lecteursIDInCount = v_lecteursIDInCount;
        }
        
        public PassageCompteurOnreaderList getCountPassage()
        {
            return getCountPassage(DateTime.Now);
        }
        public PassageCompteurOnreaderList getCountPassage(DateTime jourheure)
        {
            // The first call always loads from the database; later calls reload only when new
            // passages exist or the day differs from the one counted.
            bool b_need_recalcul = false;
            if (_passageOnreaderList == null)
            {
                _passageOnreaderList = new PassageCompteurOnreaderList();
                b_need_recalcul = true;    
            }
            else
                b_need_recalcul= newPassageAdded() || jourheure.Date != _jourCompte;
            if (b_need_recalcul)
            {
                // A reader without passage in this meal (or day) counts none.
                _passageOnreaderList = new PassageCompteurOnreaderList();
                _jourCompte = jourheure.Date;
                int[,] resuTable = DataOCSLoader.getCountPassageByReader(_dataconnection, _service, jourheure);

                //      0      ;   1
                // 1 - lecteur ; count passage pour ce lecteur
                for (int i = resuTable.GetLowerBound(0); i <= resuTable.GetUpperBound(0); i++)
                {
                    int l_readerID = resuTable[i, 0];
                    int l_count = resuTable[i, 1];
                    // A null or empty filter list keeps every reader.
                    if (_lecteursIDInCount == null || _lecteursIDInCount.Count == 0)
                        _passageOnreaderList.setValue(l_readerID, l_count);
                    else
                        if (_lecteursIDInCount.Contains(l_readerID))
                            _passageOnreaderList.setValue(l_readerID, l_count);
                }
            }
            return _passageOnreaderList;
        }

        private bool newPassageAdded()
        {
            long l_lastPassageAdded = DataOCSLoader.lastPassageAdded(_dataconnection);
            // _lastPassageID stays 0 after the first load, so the next call reloads again if any
            // passage exists.
            if (l_lastPassageAdded > _lastPassageID)
            {
                _lastPassageID = l_lastPassageAdded;
                return true;
            }
            else
                return false;
        }



    }
}
