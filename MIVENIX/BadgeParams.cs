using System;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;
using DMI;

namespace MIVENIX
{  
    /// <summary>
    /// BadgeParams == Param de la lecture d'un badge sur DMI 
    /// </summary>
    public class BadgeParams
    {
        /// <summary>
        /// Mot de passe technique pour la permission de passage manuel.
        /// </summary>
        public const string TC_314159_PassageManuel = "314159";
          
        public int[] sitesID;

        /// <summary>
        /// prox badge pas crypté en 5 chiffres
        /// </summary>
        public bool prox_badge_5_chiffres;

        /// <summary>
        /// Indique sur l'écran prrincipal de dmi que l'on utilise des badges oubli billet.
        /// </summary>
        public bool useBadgeOubliTicket;

        /// <summary>
        /// Les badges de site 0 sont autorisés on considère toujours que le numéro de site des badgesClient est 0 même s'ils sont de site non nul.
        /// </summary>
        public bool autoriser_site_0;
        /// <summary>
        /// Les badges code barre ne sont acceptés que crypté.
        /// </summary>
        public bool codeBarreCrypted_only;

        /// <summary>
        /// Les badges de prox ne sont acceptés que crypté DSNIC_2004.
        /// </summary>
        public bool proxCrypted_only;

        /// <summary>
        /// Elimine les badges pour lesquels le module est incorrect.
        /// </summary>
        public bool controler_modulo;


        public void loadFromBase(DMISQLInterface dataconnection)
        {
            LoadSiteID(dataconnection.Select("select ID from SITES"));

            DataTable table;
            DataRow row;
            try
            {
                table = dataconnection.Select("select * from PARAM_BADGES");
                modelebadge = ModeleBadge.ModeleUnknown;
                if (table.Rows.Count > 0)
                {
                    row = table.Rows[0];
                    if (table.Columns.Contains("MODELE_BADGE") && !row.IsNull("MODELE_BADGE"))
                        modelebadge = (ModeleBadge)((int)row["MODELE_BADGE"]);
                    if (table.Columns.Contains("PROX_BADGE_5_CHIFFRES") && !row.IsNull("PROX_BADGE_5_CHIFFRES"))
                        prox_badge_5_chiffres = ((int)row["PROX_BADGE_5_CHIFFRES"] == 1);
                    if (table.Columns.Contains("autoriser_site_0") && !row.IsNull("autoriser_site_0"))
                        autoriser_site_0 = ((int)row["autoriser_site_0"] == 1);
                    if (table.Columns.Contains("codeBarreCrypted_only") && !row.IsNull("codeBarreCrypted_only"))
                        codeBarreCrypted_only = ((int)row["codeBarreCrypted_only"] == 1);
                    if (table.Columns.Contains("proxCrypted_only") && !row.IsNull("proxCrypted_only"))
                        proxCrypted_only = ((int)row["proxCrypted_only"] == 1);
                    if (table.Columns.Contains("controler_modulo") && !row.IsNull("controler_modulo"))
                        controler_modulo = ((int)row["controler_modulo"] == 1);
                    if (table.Columns.Contains("noCheckBadgeValidOnTouchPanel") && !row.IsNull("noCheckBadgeValidOnTouchPanel"))
                        _noCheckBadgeValidOnTouchPanel = ((int)row["noCheckBadgeValidOnTouchPanel"] == 1);
                }
            }
            catch
            {
            }            
            
            _haveBadgeSytel = (modelebadge == ModeleBadge.ModeleSYTEL);
            try
            {               
                if (!_haveBadgeSytel)
                    _haveBadgeSytel = (dataconnection.SelectInt("select count(*) as N from MODELEBADGE_FOR_BADGES where MODELEBADGE = " + ((int)ModeleBadge.ModeleSYTEL).ToString()) > 0);
                _haveModeleBadgeRange = (dataconnection.SelectInt("select count(*) as N from MODELEBADGE_FOR_BADGES") > 0);
            }
            catch
            {
            }
            
            try
            {
                table = dataconnection.Select("select * from MODELEBADGE_FOR_BADGES");
                BadgeModeleRange badgeRange;
                foreach (DataRow r in table.Rows)
                {
                    row = r;
                    badgeRange = (new BadgeModeleRange());
                    if (!(row["badge_debut"] == System.DBNull.Value))
                        badgeRange.debut = (int)row["badge_debut"];
                    if (!(row["badge_fin"] == System.DBNull.Value))
                        badgeRange.fin = (int)row["badge_fin"];
                    if (!(row["modelebadge"] == System.DBNull.Value))
                        badgeRange.modele = ((ModeleBadge)((int)row["modelebadge"]));
                    this._badgeModeleRangeList.Add(badgeRange);
                }
            }
            catch
            {
            }

            try
            {
                useBadgeOubliTicket = (dataconnection.SelectInt("select count(*) as N from BADGE_OUBLI_PASSAGE") > 0);
            }
            catch
            {
            }
            
        }



        public void saveToTableBadgePARAMS(DMISQLInterface dataconnection)
        {
            string sql = "update PARAM_BADGES set "
                + "MODELE_BADGE = " + ((int)modelebadge).ToString()
                + ", noCheckBadgeValidOnTouchPanel = " + DMIConvert.boolToInt(_noCheckBadgeValidOnTouchPanel).ToString()
                + ", prox_badge_5_chiffres = " + DMIConvert.boolToInt(prox_badge_5_chiffres).ToString()
                + ", proxCrypted_only = " + DMIConvert.boolToInt(proxCrypted_only).ToString()
                + ", autoriser_site_0 = " + DMIConvert.boolToInt(autoriser_site_0).ToString()
                + ", codeBarreCrypted_only = " + DMIConvert.boolToInt(codeBarreCrypted_only).ToString()
                + ", controler_modulo = " + DMIConvert.boolToInt(controler_modulo).ToString();

            dataconnection.Exec(sql);

            dataconnection.Exec("delete from SITES");

            foreach (int id in sitesID)
                dataconnection.Exec("insert into SITES (ID) values (" + id.ToString() + ")");
        }

        private struct BadgeModeleRange
        {
            public int debut;
            public int fin;
            public ModeleBadge modele;
        }
        private List<BadgeModeleRange> _badgeModeleRangeList = (new List<BadgeModeleRange>());
               
        public ModeleBadge modelebadge = ModeleBadge.ModeleUnknown;

        
        // ######     ModeleOldWithRange          ###################
        /// <summary>
        /// Fait une recherche du modele de badge en analysant si le numero de badge tombe dnas un intervale de badgeModeleRange
        /// </summary>
        /// <param name="badgeNum"></param>
        /// <returns></returns>
        public ModeleBadge getModeleBadgeFromRange(int badgeNum)
        {
            foreach (BadgeModeleRange br in _badgeModeleRangeList)
                if (badgeNum >= br.debut && badgeNum <= br.fin)
                    return br.modele;
            return ModeleBadge.ModeleUnknown;
        }
                
        /// <summary>
        /// Charge la liste des identifiants de site
        /// </summary>
        /// <param name="ListID"></param>
        public void LoadSiteID(DataTable ListID)
        {
            sitesID = new int[ListID.Rows.Count];
            for (int i = 0; i < ListID.Rows.Count; i++)
            {
                try
                {                    
                    sitesID[i] = int.Parse(ListID.Rows[i][0].ToString());                    
                }
                catch
                {
                    sitesID[i] = 0;
                }               
                
            }
        }

        public bool haveBadgeSytel { get { return _haveBadgeSytel; } }
        private bool _haveBadgeSytel = false;

        public bool haveModeleBadgeRange { get { return _haveModeleBadgeRange; } }
        private bool _haveModeleBadgeRange = false;
                
        bool _noCheckBadgeValidOnTouchPanel = false;
        /// <summary>
        /// Vrai si un badge est autorisé sur un ecran tactile
        /// </summary>
        public bool checkBadgeValidOnTouchPanel
        {
            get
            {
                if (_noCheckBadgeValidOnTouchPanel) // l'utilisateur a demandé de ne pas checker la validité des badges sur écran tactile
                    return false;
                else
                    if (modelebadge == ModeleBadge.ModeleUnknown 
                        || modelebadge == MIVENIX.ModeleBadge.ModeleNotRemplie 
                        || modelebadge == MIVENIX.ModeleBadge.ModeleCodeBarreDMI10 
                        || modelebadge == MIVENIX.ModeleBadge.ModeleCodeBarreDMI12 
                        || modelebadge == MIVENIX.ModeleBadge.ModeleProxDMI
                        )
                        return true; // les badges "normaux" DMI
                    else                    
                        return false; // les badges non compris dans la liste precedente doivent etre refuser sur écran tactile.
            }
        }
               


        public override string ToString()
        {
            string sites = "Sites : ";
            foreach (int s in sitesID)
                sites += s.ToString() + " - ";
            return sites + DMIFunctions.newLine()
                + " autoriser_site_0 : " + autoriser_site_0.ToString() + DMIFunctions.newLine()
                + " noCheckBadgeValidOnTouchPanel : " + _noCheckBadgeValidOnTouchPanel.ToString() + DMIFunctions.newLine()
                + " controler_modulo : " + controler_modulo.ToString() + DMIFunctions.newLine()
                + " codeBarreCrypted_only : " + codeBarreCrypted_only.ToString() + DMIFunctions.newLine()
                + " proxCrypted_only : " + proxCrypted_only.ToString() + DMIFunctions.newLine()
                + " modelebadge : " + modelebadge.ToString() + DMIFunctions.newLine()
                + " useBadgeOubliTicket : " + useBadgeOubliTicket.ToString() + DMIFunctions.newLine()
                + " haveBadgeSytel : " + _haveBadgeSytel.ToString() + DMIFunctions.newLine()
                + " prox_badge_5_chiffres : " + prox_badge_5_chiffres.ToString() + DMIFunctions.newLine();
        }

       
    }
}
