/*
 * Holds weekly access rules for each reader. The list is built from a '['-delimited string and
 * written back in the same form, and it answers whether a reader is open at a given date and time.
 */
using System;
using System.Collections.Generic;


namespace MIVENIX
{
	/// <summary>
	/// Description résumée de AccesHebdoLecteurList.
	/// </summary>
	public class AccesHebdoLecteurList
	{
		public List<AccesHebdoLecteur> list = new List<AccesHebdoLecteur>();
		
		public AccesHebdoLecteurList()
		{
		}

		public AccesHebdoLecteurList(String s)
		{
			parse(s);
		}

		/// <summary>
		/// Only the first entry whose idlecteur matches decides the answer; a reader with no entry
		/// counts as closed.
		/// </summary>
		public Boolean jourHeureOpenOnLecteur(DateTime jourheure, int lecteur)
		{
			foreach (AccesHebdoLecteur eachAcces in list)
				if (eachAcces.idlecteur == lecteur)
					return eachAcces.OK(jourheure);
			return false;
		}
		
		
		/// <summary>
		/// Appends to the list without clearing it first; empty segments are skipped, so "A[B["
		/// gives two entries.
		/// </summary>
		public void parse(String s)
		{
			string[] TabAccesHebdoLecteur = s.Split(new char[] {'['});
			for (int i = 0; i < TabAccesHebdoLecteur.Length; i++ )
				if (TabAccesHebdoLecteur[i] != string.Empty)
			    {
			    	list.Add(new AccesHebdoLecteur(TabAccesHebdoLecteur[i]));
			    }
		}

		public override string ToString()
		{
			string accesHebdoLecteurStr = "";
			for (int indiceAccesHebdoLecteur = 0; indiceAccesHebdoLecteur < list.Count; indiceAccesHebdoLecteur++)
				if (list[indiceAccesHebdoLecteur] != null)
			    {
			        // Each entry is followed by '[', so the output ends with one and parses back
			        // to the same entries.
			        accesHebdoLecteurStr += list[indiceAccesHebdoLecteur].ToString() + "[";
			    }
			
			return accesHebdoLecteurStr;
		}


		
	}

}
