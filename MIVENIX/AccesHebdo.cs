/*
 * Keeps weekly access hours as lists of time windows for each weekday, plus a holiday list, and
 * answers whether a moment falls inside them. OK picks the weekday list through getAJ, and OKferie
 * checks the holiday list, so the caller decides whether a date counts as a holiday. Both go
 * through inHeures, which compares only the time of day. parse fills the lists from text such as
 * "lun,<start>-<end>,<start>-<end>/ferie,<start>-<end>", and ToString writes the same form back.
 */
using System;
using System.Collections.Generic;
using DMI;

namespace MIVENIX
{
    public class AccesHebdo
    {
        /// <summary>
        /// A null list means no access that day, and an empty list grants nothing either. parse
        /// leaves any day its text does not name untouched.
        /// </summary>
        public List<AccesJour> lundi, mardi, mercredi, jeudi, vendredi, samedi, dimanche, ferie;
        /// <summary>
        /// Maps 1 to lundi through 7 to dimanche, and 8 to ferie. Any other number gives null,
        /// which inHeures treats as a refusal.
        /// </summary>
        private List<AccesJour> getAJ(int JourOfWeekLundi1)
        {
            switch (JourOfWeekLundi1)
            {
                case 1: return lundi;
                case 2: return mardi;
                case 3: return mercredi;
                case 4: return jeudi;
                case 5: return vendredi;
                case 6: return samedi;
                case 7: return dimanche;
                case 8: return ferie;
                default: return null;
            }
        }
        public bool OKferie(DateTime jourHeure)
        {
            if (ferie == null) return false;
            return inHeures(ferie, jourHeure);
        }
        /// <summary>
        /// Returns true as soon as one window holds the time, comparing TimeOfDay only, so the
        /// dates in debut and fin are ignored. Both bounds are inclusive: with a window from 08:00
        /// to 12:00, both 08:00 and 12:00 pass. A window whose end is earlier than its start
        /// matches no time.
        /// </summary>
        private bool inHeures(List<AccesJour> AJs, DateTime Jourheure)
        {
            if (AJs == null) return false;
            foreach (AccesJour AJ in AJs)
                if (AJ.debut.TimeOfDay <= Jourheure.TimeOfDay &&
                    AJ.fin.TimeOfDay >= Jourheure.TimeOfDay) return true;
            return false;
        }
        /// <summary>
        /// The number from DMIDateTime.DayOfWeek_Lundi1 selects the list; the holiday list is not
        /// consulted here.
        /// </summary>
        public bool OK(DateTime jourHeure)
        {
            return inHeures(getAJ(DMIDateTime.DayOfWeek_Lundi1(jourHeure)), jourHeure);
        }
        public AccesHebdo()
        {
        }
        public AccesHebdo(String s)
        {
            parse(s);
        }
        /// <summary>
        /// Splits on '/' into day segments, then each segment on ',' into a day key followed by
        /// "start-end" ranges, so "mar,A-B,C-D" gives mardi two windows. A segment holding only a
        /// key, such as the empty one after a trailing '/', is skipped. A repeated key replaces the
        /// earlier list.
        /// </summary>
        public void parse(string s)
        {
            string[] jours = s.Split(new char[] { '/' });
            foreach (string strJ in jours)
            {
                string[] horaires = strJ.Split(new char[] { ',' });
                if (horaires.Length > 0)
                {
                    if (horaires.Length > 1)
                    {
                        List<AccesJour> AJList=new List<AccesJour>();
                        // The list is assigned to its field before it is filled. An unknown key
                        // builds a list that no field keeps, so its windows are dropped.
                        switch (horaires[0])
                        {
                            case "lun": lundi = AJList; break;
                            case "mar": mardi = AJList; break;
                            case "mer": mercredi = AJList; break;
                            case "jeu": jeudi = AJList; break;
                            case "ven": vendredi = AJList; break;
                            case "sam": samedi = AJList; break;
                            case "dim": dimanche = AJList; break;
                            case "ferie": ferie = AJList; break;
                        }
                        for (int i = 1; i < horaires.Length; i++)
                        {
                            // A range without '-' leaves Hs with one element, so reading Hs[1]
                            // throws IndexOutOfRangeException. Days assigned before that point
                            // keep their lists.
                            string[] Hs = horaires[i].Split(new char[] { '-' });
                            AccesJour aj = new AccesJour();
                            aj.debut = DMIDateTime.fromHeureStr(Hs[0]);
                            aj.fin = DMIDateTime.fromHeureStr(Hs[1]);
                            AJList.Add(aj);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Writes the days in the fixed order lun to ferie, skipping null lists, each as its key,
        /// then ",start-end" pairs, then a closing '/'. An object with no lists yields "". An empty
        /// non-null list yields a bare key, which parse skips.
        /// </summary>
        public override string ToString()
        {
            String txt = "";
            List<AccesJour> AJList;
            AccesJour aj;
            if (lundi != null)
            {
                AJList = lundi;
                txt += "lun";
                foreach (AccesJour A in lundi)
                {
                    aj = A;
                    txt += "," + DMIDateTime.toStringHeure(aj.debut) + "-"+DMIDateTime.toStringHeure(aj.fin);
                }
                txt += "/";
            }
            if (mardi != null)
            {
                AJList = mardi;
                txt += "mar";
                foreach (AccesJour A in AJList)
                {
                    aj = A;
                    txt += "," + DMIDateTime.toStringHeure(aj.debut) + "-"+DMIDateTime.toStringHeure(aj.fin);
                }
                txt += "/";
            }
            if (mercredi != null)
            {
                AJList = mercredi;
                txt += "mer";
                foreach (AccesJour A in AJList)
                {
                    aj = A;
                    txt += "," + DMIDateTime.toStringHeure(aj.debut) + "-"+DMIDateTime.toStringHeure(aj.fin);
                }
                txt += "/";
            }
            if (jeudi != null)
            {
                AJList = jeudi;
                txt += "jeu";
                foreach (AccesJour A in AJList)
                {
                    aj = A;
                    txt += "," + DMIDateTime.toStringHeure(aj.debut) + "-"+DMIDateTime.toStringHeure(aj.fin);
                }
                txt += "/";
            }
            if (vendredi != null)
            {
                AJList = vendredi;
                txt += "ven";
                foreach (AccesJour A in AJList)
                {
                    aj = A;
                    txt += "," + DMIDateTime.toStringHeure(aj.debut) + "-"+DMIDateTime.toStringHeure(aj.fin);
                }
                txt += "/";
            }
            if (samedi != null)
            {
                AJList = samedi;
                txt += "sam";
                foreach (AccesJour A in AJList)
                {
                    aj = A;
                    txt += "," + DMIDateTime.toStringHeure(aj.debut) + "-"+DMIDateTime.toStringHeure(aj.fin);
                }
                txt += "/";
            }
            if (dimanche != null)
            {
                AJList = dimanche;
                txt += "dim";
                foreach (AccesJour A in AJList)
                {
                    aj = A;
                    txt += "," + DMIDateTime.toStringHeure(aj.debut) + "-"+DMIDateTime.toStringHeure(aj.fin);
                }
                txt += "/";
            }
            if (ferie != null)
            {
                AJList = ferie;
                txt += "ferie";
                foreach (AccesJour A in AJList)
                {
                    aj = A;
                    txt += "," + DMIDateTime.toStringHeure(aj.debut) + "-"+DMIDateTime.toStringHeure(aj.fin);
                }
                txt += "/";
            }
            return txt;
        }
    }
}
