namespace MIVENIX
{
    /// <summary>
    /// Numbered from 0 for Sunday, the same numbering as System.DayOfWeek.
    /// </summary>
    public enum JourSemaine_DDD_fr_dimanche0
    {
        dimanche = 0,
        lundi, mardi, mercredi, jeudi, vendredi, samedi
    };
}
