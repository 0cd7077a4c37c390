/*
 * Holds one counter's settings as plain fields, plus a list that gathers them. The service is
 * stored as an integer: setService maps the label "Réservation" to the reservation service and any
 * other text to the restaurant service, and getServiceStr maps it back. Readers are kept as
 * comma-separated IDs, which setLecteurs rewrites through getLecteurs.
 */
using System;
using System.Collections.Generic;

namespace MIVENIX
{
    public class CompteurConfigList
    {
        public List<CompteurConfig> compteurs;

        public CompteurConfigList()
        {
            compteurs = new List<CompteurConfig>();

        }
    }

    public class CompteurConfig 
    {
        public int com;
        public int id;
        public string designation;
        public int service;
        public bool decompte;
        public bool virtuel;
        public int idTouchPanel = 0;
        public string lecteurs = "";
        public bool actif = true;

        public void setService(string val)
        {
            if (val == "Réservation")
                service = (int)Service.C_Reservation;
            else
                service = (int)Service.C_Restauration;
        }

        public string getServiceStr()
        {
            if (service == (int)Service.C_Reservation)
                return "Réservation";
            else
                return "Restauration";
        }

        /// <summary>
        /// Normalises the stored text. For example "3, x,3,5" is parsed to [3,5] and stored as
        /// "3,5". An empty value stays empty.
        /// </summary>
        public void setLecteurs(string value)
        {
            lecteurs = value;
            int[] v=this.getLecteurs();

            lecteurs = "";

            for (int i = 0; i < v.Length; i++)
                if (i == 0)
                    lecteurs += v[i].ToString();
                else
                    lecteurs = lecteurs + ","+ v[i].ToString() ;
            

        }

        public int[] getLecteurs()
        {
            // Each piece goes through Int32.Parse. Pieces that fail to parse are dropped by the
            // empty catch, and repeats keep only their first position. An empty string gives an
            // empty array.
            string[] v = lecteurs.Split(new char[] { ',' });
            List<int> lecint = new List<int>();
            int val;

            foreach(string s in v)
                try
                {
                    val = Int32.Parse(s);
                    if(!lecint.Contains(val))
                        lecint.Add(val);
                }
                catch
                { }

            return lecint.ToArray();
        }

    }
}
