/*
 * Adds a reader id to the weekly schedule, in the text form "lecteur:<id>|<schedule>". Input
 * without a '|' leaves the id at 0 and every day null.
 */
using System;
using DMI;

namespace MIVENIX
{
	public class AccesHebdoLecteur:AccesHebdo
	{
		public int idlecteur;
		public AccesHebdoLecteur()
			:base()
		{
		}
		public AccesHebdoLecteur(string s)
		{
			string[] sS = s.Split(new char[] { '|' });
			if (sS.Length < 2) return;
			string[] so = sS[0].Split(new char[] { ':' });
			idlecteur = int.Parse(so[1]);
			parse(sS[1]);
		}
		public override string ToString()
		{
			return "lecteur:"+idlecteur.ToString()+"|" + base.ToString();
		}
	}
}
