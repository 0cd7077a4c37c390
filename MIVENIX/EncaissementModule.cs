/*
 * getCompte picks the COMPTE id for an individual's service, sub-service, optional quarter and
 * year, and optional fee. It loads every account that has a service once, then tries
 * DataTable.Select filters from most to least specific. The first non-empty match throws
 * FoundException, which the outer try catches to return that row's id. The search runs first for
 * the individual's school, then for other schools or none, and returns 0 when nothing matches.
 */
using System;
using System.Data;

using DMI;


namespace MIVENIX {
	public class EncaissementModule : DataConnectedOCS {

		/// <summary>
		/// Its numeric value (Trimestre_courant 0 through Trimestre_nondefini 4) is compared with
		/// trimestre_compte.
		/// </summary>
		public enum TrimestrePos {Trimestre_courant, Trimestre_precedent, Trimestre_suivant, Annee_civile_anterieur, Trimestre_nondefini};

		public EncaissementModule(DataConnectionOCS v_dataConnection):base(v_dataConnection) {
		}

		/// <summary>
		/// A quarter and year of 0 keep the position at Trimestre_courant.
		/// </summary>
		public int getCompte(int individu, int service, int sous_service, int trimestre, int annee, int fraisID)
		{
			DataRow[] rows=null; 
			TrimestrePos trimestrePos=TrimestrePos.Trimestre_courant;
			int statut=0;
			int etablissement=0;
			bool foundValue=false;

			// No accounts or an unknown individual returns 0. A null statut or etablissement is
			// treated as 0.
			DataTable comptes=getDataConnection().Select("select * from COMPTE where service is not null");
			if (comptes.Rows.Count==0)
				return 0;
			
			DataTable DTIndiv=getDataConnection().Select("select statut, etablissement from individu where id = "+individu);
			if (DTIndiv.Rows.Count==0)
				return 0;

			if (DTIndiv.Rows[0][0]!=System.DBNull.Value)
				statut=(int)DTIndiv.Rows[0][0];

			if (DTIndiv.Rows[0][1]!=System.DBNull.Value)
				etablissement=(int)DTIndiv.Rows[0][1];


			string filtre="";
			string filtreEtab="";
			string filtreService=" (service = "+service+") ";
			string filtreStatut=" statut = "+statut+" ";
			string filtreSousService=" sous_service = "+sous_service;
			string filtreTrimestre="";

			// With current quarter 2, quarter 1 of the current year gives Trimestre_precedent (1)
			// and quarter 3 gives Trimestre_suivant (2). Any earlier year gives
			// Annee_civile_anterieur (3), and any later year gives Trimestre_suivant.
			if (trimestre!=0 || annee !=0)
			{
				int trimestreCourant=getDataConnection().SelectInt("select trimestrecourant from parametres_generaux");
				int anneeCourante=getDataConnection().SelectInt("select anneecourante from parametres_generaux");
				if (annee<anneeCourante)
					trimestrePos=TrimestrePos.Annee_civile_anterieur;
				else if (annee>anneeCourante)
					trimestrePos=TrimestrePos.Trimestre_suivant;
				else 
				{
					if (trimestre==trimestreCourant && annee==anneeCourante)
						trimestrePos=TrimestrePos.Trimestre_courant;
					else if (annee<anneeCourante)
						trimestrePos=TrimestrePos.Annee_civile_anterieur;
					else if (annee==anneeCourante && trimestre<trimestreCourant)
						trimestrePos=TrimestrePos.Trimestre_precedent;
					else if (annee==anneeCourante && trimestre>trimestreCourant)
						trimestrePos=TrimestrePos.Trimestre_suivant;
				}
			}
			filtreTrimestre="trimestre_compte = "+(int)trimestrePos;
			

			// The delegate writes filtre, filtreEtab and rows from the enclosing method. rows is
			// read in the catch below to get the match.
			Delegate_returnVoidInputBool selectFunc=delegate(bool withEtab) {
				// ajoute une condition au filtre courant
				Delegate_ReturnVoidFromString addFiltre=delegate(string newFiltre) {
					// Joins conditions with AND.
					if (filtre=="")
						filtre=newFiltre;
					else
						filtre+=" AND "+newFiltre;
				};
				// repart du filtre service (et établissement) puis ajoute la condition
				Delegate_ReturnVoidFromString resetFiltre=delegate(string newFiltre) {
					// Each step restarts from the service filter, plus the school filter on the
					// first pass.
					filtre=filtreService;
					if (withEtab)
						filtre+=" AND "+filtreEtab;
					if (newFiltre!="")
						filtre+=" AND "+newFiltre;
				};

				// First pass: accounts for the individual's school. If there are none, the filter
				// switches to accounts of other schools or of no school. Without a school column,
				// every account passes the school filter.
				if (withEtab) {
					if (comptes.Columns.Contains("etablissement")) {
						filtreEtab=" etablissement = "+etablissement;
						addFiltre(filtreEtab);
						rows=comptes.Select(filtre);
					} else
						filtreEtab=" true ";
					// rows is non-null only if the school select ran. An empty result moves the
					// filter to other or no school.
					if (rows!=null && rows.Length==0)
						filtreEtab=" (etablissement <> "+etablissement+" OR etablissement is null) ";
				} else
					filtreEtab=" (etablissement <> "+etablissement+" OR etablissement is null) ";

				// Restaurant steps relax statut, then the quarter, then both, and finally fall
				// back to an account with no sub-service. For example, a statut-3 individual with
				// no statut-3 account matches at step 2 on a "statut is null" account.
				if (service==(int)Service.C_Restauration) {
					if (trimestrePos!=TrimestrePos.Trimestre_nondefini) {
						// 1-tous les paramètres
						resetFiltre(filtreSousService);
						addFiltre(filtreStatut);
						addFiltre(filtreTrimestre);
						rows=comptes.Select(filtre);
						if (rows.Length>0)
							throw new FoundException();
						// 2- le statut
						resetFiltre(filtreSousService);
						addFiltre("statut is null");
						addFiltre(filtreTrimestre);
						rows=comptes.Select(filtre);
						if (rows.Length>0)
							throw new FoundException();
						// 3-le trimestre
						resetFiltre(filtreSousService);
						addFiltre(filtreStatut);
						addFiltre("trimestre_compte is null");
						rows=comptes.Select(filtre);
						if (rows.Length>0)
							throw new FoundException();
						// 4 -le trimestre et le statut
						resetFiltre(filtreSousService);
						addFiltre("statut is null");
						addFiltre("trimestre_compte is null");
						rows=comptes.Select(filtre);
						if (rows.Length>0)
							throw new FoundException();
						// 5 -le compte général sans sous service particulier
						resetFiltre("sous_service is null");
						addFiltre("statut is null");
						addFiltre("trimestre_compte is null");
						rows=comptes.Select(filtre);
						if (rows.Length>0)
							throw new FoundException();
					} else {
						// This branch drops the quarter condition entirely.
						resetFiltre(filtreSousService);
						addFiltre(filtreStatut);
						rows=comptes.Select(filtre);
						if (rows.Length>0)
							throw new FoundException();
						resetFiltre(filtreSousService);
						addFiltre("statut is null");
						rows=comptes.Select(filtre);
						if (rows.Length>0)
							throw new FoundException();
						resetFiltre("sous_service is null");
						addFiltre("statut is null");
						rows=comptes.Select(filtre);
						if (rows.Length>0)
							throw new FoundException();
					}
				} else if (service==(int)Service.C_Frais) {
					// With a fee id, an account for that fee is sought, with the individual's
					// statut and then with no statut. Without one, only accounts with no fee
					// qualify.
					if (fraisID>0) {
						resetFiltre(filtreStatut);
						addFiltre("frais = "+fraisID);
						rows=comptes.Select(filtre);
						if (rows.Length>0)
							throw new FoundException();
						resetFiltre("statut is null");
						addFiltre("frais = "+fraisID);
						rows=comptes.Select(filtre);
						if (rows.Length>0)
							throw new FoundException();
					} else {
						resetFiltre(filtreStatut);
						addFiltre("frais is null");
						rows=comptes.Select(filtre);
						if (rows.Length>0)
							throw new FoundException();
						resetFiltre("statut is null");
						addFiltre("frais is null");
						rows=comptes.Select(filtre);
						if (rows.Length>0)
							throw new FoundException();
					}
				} else {
					// Other services are matched on statut only, then on no statut.
					resetFiltre(filtreStatut);
					rows=comptes.Select(filtre);
					if (rows.Length>0)
						throw new FoundException();
					resetFiltre("statut is null");
					rows=comptes.Select(filtre);
					if (rows.Length>0)
						throw new FoundException();
				}
			};
			try {
				// The second pass, without school, is always reached when the first finds nothing,
				// because foundValue stays false until a match. An error reaches the caller.
				selectFunc(true);
				if (!foundValue)
					selectFunc(false);
			} catch (FoundException fex) {
				foundValue=true;
				// rows holds the result of the select that found the match, so the first row's id
				// is returned.
				return (int)rows[0]["id"];
			} catch {
				throw;
			}
			return 0;
		}

		/// <summary>
		/// Uses the current-quarter position and no fee.
		/// </summary>
		public int getCompte(int individu, int service, int sous_service)
		{
			return getCompte(individu, service,sous_service, 0,0,0);
		}
		
		private delegate void Delegate_returnVoidInputBool(bool value);
		private delegate void Delegate_ReturnVoidFromString(string nom);
		/// <summary>
		/// Thrown only to leave the delegate as soon as a match is found.
		/// </summary>
		private class FoundException : Exception {
			public FoundException () { }
		}
	}
}
