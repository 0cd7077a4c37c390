namespace MIVENIX
{
    /// <summary>
    /// Holds no data yet.
    /// </summary>
    class PreEncaissementInfos
    {
        #region Constructeurs
        /// <summary>
        /// constructeur par defaut
        /// </summary>
        public PreEncaissementInfos()
        {
        }

        #endregion
    }
}
