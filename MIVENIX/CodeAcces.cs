/*
 * Enumerates outcomes of access checks and server requests, with Passage_Autorise at 0. The other
 * members name a refusal reason or another result of the request. Values travel as ints
 * (ResaDeletedInfos writes codeRetour this way), so inserting a member anywhere but at the end
 * renumbers every later one and changes what stored ints decode to.
 */
using MIVENIX;

namespace MIVENIX
{
    public enum codeAcces
    {
        Passage_Autorise, Droits_Epuises, Service_Ferme, Mauvais_Jour, Mauvaise_Heure,
        Badge_Inconnu, Badge_Invalide, Individu_Suspendu, PrestationInterdite, Badge_Usage,
        Deja_Passe,Badge_Jet_Interdit,Tarif_Indisponible,Badge_Inapplicable,Parking_Complet,
        Resa_Fermee,Deja_Reserve,Resa_Obligatoire,Lecteur_Occupe,BadgeNonPasse,Touche_Inconnue,
        Touche_Interdite,Aucun_Article, Erreur_com, Resa_max_Atteind, DateResaDepassee,
        Montant_Invalide, Pas_acces, Hors_Horaire, Quota_Semaine, Mauvais_Lecteur, Pas_De_Passage,
        Refus_Autorisation, HorsHoraire_Prestation, Lecteur_inconnu, No_lecteur_resa,
        No_resa_repas, Erreur_inconnue, Service_inconnu, Pas_de_Reponse, Badge_Inactif,
        Badge_NotInit,Lecteur_Ferme, Autre_Refus, BJ_Inactif, PresenceSaved, NoAction, DatabaseNonConnecte,
        DataBaseError, ErreurCreatePassage, session_inconnue, passe_inconnu, Non_traiter, Badge_technique,
		ServerNotConnected, CalendrierNoAcces, PasseNonValide, NBadgeOubli, EmpreinteRefus, PeriphNotConnected
		, PreEncaisseInterdit, PrestationsMultiple, Conge, Quota_Prestation_jour
		, NotDefined
    }
}
