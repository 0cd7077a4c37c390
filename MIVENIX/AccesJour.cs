/*
 * Holds one access window; AccesHebdo compares only the time of day of debut and fin.
 */
using System;

namespace MIVENIX
{
    public class AccesJour
    {
        public DateTime debut, fin;
        public AccesJour()
        {
        }
        public AccesJour(DateTime deb,DateTime f)
        {
            debut = deb;
            fin = f;
        }
    }
}
