namespace MIVENIX
{
    /// <summary>
    /// Numbered from 1 for Monday, the same numbering AccesHebdo.getAJ expects.
    /// </summary>
    public enum JourSemaine_DDD_fr_Lundi1 { lundi = 1, mardi, mercredi, jeudi, vendredi, samedi, dimanche };
}
