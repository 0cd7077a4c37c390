using System;

namespace MIVENIX
{
	/// <summary>
	/// Description résumée de CheckAccesCommand.
	/// </summary>
	public class CheckAccesCommand
	{
		/// <summary>
		/// Command codes exchanged between reader and server. The numeric values are the wire
		/// format, so never renumber them and only append new ones.
		/// </summary>
		public enum Command
		{
			/* Aucune commande ou action a faire vers le serveur */
			NO_COMMAND = 0,
	
			/* Accuse de reception */
			ACK = 1,
	
			/* Demande de terminaison de la connection */
			QUIT = 2,
	
			/* Demande a faire valider le badge d'un usager */
			CHECK_ACCES = 3,
	
			/* Resultat de la validation d'un badge d'un usager */
			CHECK_ACCES_RESULT = 4,
	
			/* Demande la photo d'un individu */
			PHOTO = 5,
	
			/* Resultat de la demande : photo du passager non trouvee */
			PHOTO_RESULT_NO_PHOTO = 6,
			
			/* Resultat de la demande : photo d'un individu */
			PHOTO_RESULT = 7,
	
			/* Demande d'envoi de la liste des individus */
			LIST_INDIVIDU	= 8,
	
			/* Demande d'envoi de la liste des individus pour lesquels il y a une photo */
			LIST_INDIVIDU_WITH_HAVEPHOTO = 9,
			
			/* Resultat de la demande d'envoi de la liste des individus*/
			LIST_INDIVIDU_RESULT = 10,
	
			/* Demande du fichier de configuration */
			GET_CONFIG = 11,
	
			/* Resultat de la demande : Transmission du fichier de configuration */
			GET_CONFIG_RESULT = 12,
	
			/* Resultat de la demande : fichier de configuration non trouve */
			GET_CONFIG_NO_RESULT = 13,
	
			/* Demande de renvoi de l'etat du mode tactile */
			GET_TOUCHPANEL_CONFIG = 14,
	
			/* Resultat de la demande du mode tactile */
			GET_TOUCHPANEL_CONFIG_RESULT = 15,
			
			/* Demande le nombre de passage deja realise sur le service */
			GET_COUNT_PASSAGE = 16,
			
			/* Reponse */
			GET_COUNT_PASSAGE_RESULT = 17,

			/* Demande à faire au server */
			ASK_ACTION_TODO = 18,
	
			/* Demande du chargement de toutes les photos */
			ACTION_LOAD_ALL_PHOTO = 19,
		
			/* Demande du chargement de la liste des individus */
			ACTION_LOAD_INDIVIDU = 20,
	
			/* Demande la MAJ */
			ACTION_LOAD_MAJ = 21,
	
			/* Demande le rafraichissement du fichier de configuration */
			ACTION_GET_CONFIG = 22,
	
			/* Demande de redemarrage */
			ACTION_RESTART = 23,

			/* Demande la MAJ à faire */
			LOAD_MAJ = 24,

			/* Reponse sur chargement MAJ */
			LOAD_MAJ_RESULT =25,

			/* Demande d'affichage de message lecteur */
			MESSAGE = 26,
			
			/* Demande de test de connexion */
			TEST_CONNEXION = 27,

			SAVE_PASSAGE_DONE = 28,
			SAVE_PASSAGE_DONE_NO_REPONSE = 29,

			GET_INDIVIDU_INFOSSOLDE = 30,

			SAVE_PRE_ENCAISSEMENT = 31,
			
			/* NACK */
			NACK = 32,

			/* Demande le nombre de passage deja realise sur le service (lecteur) */
			GET_COUNT_PASSAGE_READER = 33,

			GET_INDIVIDU_RESA_INFOS = 34,
			SAVE_INDIVIDU_RESA = 35,
			
			/* Demande d'envoi de fichier */ 
			SENDFILE = 36,
			LOAD_FICHIER_BADGES = 37,

			DELETE_NEXT_RESA = 38,
			DELETE_NEXT_RESA_RESULT = 39,

			LOAD_FICHIER_INDIVIDUS = 40,

			DISPLAY_CHECK_ACCES_RESULT = 41,
		
			STOP_SERVER = 42,
			
			RELAYS_ALWAYS_OPEN = 43,
			RELAYS_ALWAYS_CLOSE = 44,
			RELAYS_ACTIVE = 45,


		}
		
				
		
		
		
		/// <summary>
		/// Parses "reader,service". A missing or non-numeric part becomes 0. A null string throws.
		/// </summary>
		public static int[] countPassageReaderAndServiceFromString(string v_countStr)
		{
			string[] strTab = v_countStr.Split(new char[] {','});
			int[] countTab = new int[2];
			
			try
			{
				countTab[0] = int.Parse(strTab[0]);
			}
			catch
			{
				countTab[0] = 0 ;
			}
			
			try
			{
				countTab[1] = int.Parse(strTab[1]);
			}
			catch
			{
				countTab[1] = 0 ;
			}
			return countTab;
		}
		
		/// <summary>
		/// Writes the same two-part format that countPassageReaderAndServiceFromString reads.
		/// </summary>
		public static string countPassageReaderAndServiceToString(int v_countreader, int v_countservice)
		{
			return v_countreader + "," + v_countservice;
		}
		
		
		
		/// <summary>
		/// Returns the enum member name. Undefined values come back as their number.
		/// </summary>
		public static string GetCommandStr(CheckAccesCommand.Command cmd)
		{
			return cmd.ToString();
		}

    	
	}
}
