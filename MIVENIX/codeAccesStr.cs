/*
 * Gives the French label for a codeAcces by using its integer value as an index into a fixed
 * array. AccesException builds its message from this label.
 */
namespace MIVENIX
{
    public static class codeAccesStr
    {
        /// <summary>
        /// Position is the enum value: entry i labels codeAcces value i, so adding or removing an
        /// entry here shifts every later label.
        /// </summary>
        private static string[] _code = new string[] {
	        "Passage autorisé",
	        "Droits épuisés",
	        "Service fermé",
	        "Mauvais jour",
	        "Mauvaise heure",
	        "Badge inconnu",
	        "Badge invalide",
	        "Individu suspendu",
	        "Prestation interdite",
	        "Badge usagé",
	        "Deja passé",
	        "Badge jetable interdit",
	        "Tarif indisponible",
	        "Badge inapplicable",
	        "Parking complet",
	        "Resa fermée",
	        "Déjà réservé",
	        "Résa obligatoire",
	        "Lecteur occupé",
	        "Badge non passé",
	        "Touche inconnue",
	        "Touche interdite",
	        "Aucun article",
	        "Erreur communication",
	        "Résa max atteind",
	        "Date résa dépassée",
	        "Montant invalide",
	        "Pas d'accés",
	        "Hors horaire",
	        "Quota semaine atteind",
	        "Mauvais lecteur",
	        "Pas de passage",
	        "Refus autorisation",
	        "Hors horaire prestation",
	        "Lecteur inconnu",
	        "No lecteur resa",
	        "No resa repas",
	        "Erreur inconnue",
	        "Service inconnu",
	        "Pas de réponse",
	        "Badge inactif",
	        "Badge notInit",
	        "Lecteur fermé",
	        "Autre refus",
	        "Badge inactif",
	        "Presence enregistrée",
	        "NoAction",
	        "Database non connectée",
	        "DataBase erreur",
	        "Erreur création passage",
	        "session inconnue",
	        "mot de passe inconnu",
	        "fonction non traitée",
	        "Badge technique",
	        "Serveur non connecté",
	        "Calendrier : pas acces",
	        "Mot de passe non valide",
            "Nbr badge oublié dépassé",
            "Empreinte Refusée",
            "Peripherique non connecte",
            "Pré-encaissement interdit",
            "Plusieurs prestations",
            "Jour de Congé",
            "Quota prestation/jour atteint",
	        ""
        };
        public static string toString(codeAcces v_code)
        {
            // A value that is negative or past the last entry throws IndexOutOfRangeException.
            return _code[(int)v_code];
        }
    }
}
