/*
 * Reads reader settings, weekly access windows, photos and passage counts from a Firebird database
 * through DataConnectionOCS, and writes reader connection details back. Almost every method builds
 * its SQL by concatenating integer ids or quoted strings and hands it to Select, SelectInt or
 * Exec. GetPhoto reads the blob through an FbCommand on the open connection instead. Many methods
 * catch exceptions and fall back to a default such as zero, an unchanged value or the null date
 * from OCSCommon. OCSDatabaseObject is a small id and designation pair.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Data;
using DMI;
using FirebirdSql.Data.FirebirdClient;
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Imaging;

namespace MIVENIX
{
    public class DataOCSLoader
    {
        /// <summary>
        /// Appends one time window to a day list, creating the list first when it is null; the ref
        /// lets the new list land in the caller's field. A null HEURE_DEBUT or HEURE_FIN falls back
        /// to 00:00 or 23:59 on a fixed date, so a row without hours gives a whole-day window.
        /// </summary>
        private static void loadAccesJourList(DataRow row, ref List<AccesJour> list)
        {
            if (list== null) list = new List<AccesJour>();
            DateTime deb= new DateTime(2010,1,1,0,0,0);
            DateTime fin= new DateTime(2010,1,1,23,59,0);
            if (!row.IsNull("HEURE_DEBUT"))
                deb = (DateTime)row["HEURE_DEBUT"];
            if (!row.IsNull("HEURE_FIN"))
                fin = (DateTime)row["HEURE_FIN"];
            list.Add(new AccesJour(deb, fin));
        }

        public static AccesHebdoLecteurList loadPrestationNoControl(DataConnectionOCS dataconnection, List<int> lecteursList)
        {
            // Joins ids with commas, so [3, 7, 9] gives "3,7,9"; a null or empty list gives an
            // empty string, which the loader treats as no reader filter.
            string lecteurs = string.Empty;
            if (lecteursList != null && lecteursList.Count > 0)
            {
                for (int i = 0; i < lecteursList.Count; i++ )
                    if (i == 0) lecteurs += lecteursList[i].ToString();
                    else lecteurs += "," + lecteursList[i].ToString();
            }
            return loadPrestationAccesNoControl(dataconnection, lecteurs);
        }

        /// <summary>
        /// Keeps only the comma-separated parts that parse as integers after trimming, then rejoins
        /// them: " 3, x ,7" gives "3,7".
        /// </summary>
        private static string idListToSQL(string idList)
        {
            List<string> ids = new List<string>();
            foreach (string part in idList.Split(','))
            {
                int id;
                if (int.TryParse(part.Trim(), out id))
                    ids.Add(id.ToString());
            }
            return string.Join(",", ids.ToArray());
        }

        /// <summary>
        /// lecteursList strring joine par des virgudle, si vide on prnd tous les lecteurs
        /// </summary>
        public static AccesHebdoLecteurList loadPrestationAccesNoControl(DataConnectionOCS dataconnection, string lecteursList)
        {
            AccesHebdoLecteurList retour = new AccesHebdoLecteurList();

            string lecteurtest = string.Empty;
            // lecteursList must not be null; an empty string skips the reader filter so every
            // reader is loaded.
            if (lecteursList.Length > 0)
                lecteurtest = " and pl.lecteur in (" + idListToSQL(lecteursList) + ")";

            // Accesses are left-joined, so a prestation without access rows still yields a row
            // with null day columns and adds its reader with no windows.
            DataTable data = dataconnection.Select(
                "select p.id, p.designation, p.NO_CONTROL, pl.lecteur lecteurID, ha.HEURE_DEBUT, ha.HEURE_FIN, a.*  " +
                " from PRESTATION p " +
                " left join acces a on a.prestation = p.id " +
                " join PRESTATION_LECTEUR pl on pl.PRESTATION = p.id " +
                " left join HEURE_ACCES ha on ha.ACCES = a.id " +
                " where p.SERVICE = 3 and p.NO_CONTROL = 1 and pl.lecteur is not null " + lecteurtest +
                " order by pl.lecteur"


                );


            AccesHebdoLecteur currentHebdoLect;

            foreach (DataRow row in data.Rows)
            {
                // recharger ou créer les accès de ce lecteur
                currentHebdoLect = null;
                if (row["lecteurID"] != System.DBNull.Value)
                {
                    // Linear search for the reader's entry; a new entry is added only when none
                    // matches, so each reader id appears once in the result.
                    foreach (AccesHebdoLecteur hebdoLect in retour.list)
                        if (hebdoLect.idlecteur == (int)row["lecteurID"])
                            currentHebdoLect = hebdoLect;

                    if (currentHebdoLect == null)
                    {
                        currentHebdoLect = new AccesHebdoLecteur();
                        currentHebdoLect.idlecteur = (int)row["lecteurID"];
                        retour.list.Add(currentHebdoLect);
                    }
                }

                //chercher les accès
                if (!row.IsNull("lundi") && (int)row["lundi"] == 1) loadAccesJourList(row, ref currentHebdoLect.lundi);
                if (!row.IsNull("mardi") && (int)row["mardi"] == 1) loadAccesJourList(row, ref currentHebdoLect.mardi);
                if (!row.IsNull("mercredi") && (int)row["mercredi"] == 1) loadAccesJourList(row, ref currentHebdoLect.mercredi);
                if (!row.IsNull("jeudi") && (int)row["jeudi"] == 1) loadAccesJourList(row, ref currentHebdoLect.jeudi);
                if (!row.IsNull("vendredi") && (int)row["vendredi"] == 1) loadAccesJourList(row, ref currentHebdoLect.vendredi);
                if (!row.IsNull("samedi") && (int)row["samedi"] == 1) loadAccesJourList(row, ref currentHebdoLect.samedi);
                if (!row.IsNull("dimanche") && (int)row["dimanche"] == 1) loadAccesJourList(row, ref currentHebdoLect.dimanche);
                // The ferie column comes through a.* and is read only when the returned table has
                // it.
                if (row.Table.Columns.Contains("ferie") && !row.IsNull("ferie") && (int)row["ferie"] == 1) loadAccesJourList(row, ref currentHebdoLect.ferie);
            }

            return retour;
        }
        public static void LoadBadgeParams(DataConnectionOCS dataconnection, BadgeParams badgeParams)
        {
            // Works on the static Badge.badgeParams, creating it when null, then loads it from the
            // database.
            if (Badge.badgeParams == null)
                Badge.badgeParams = new BadgeParams();
            Badge.badgeParams.loadFromBase(dataconnection);
        }

        public static ModeleBadge getBadgeModeleFromPlageBadge(DataConnectionOCS dataconnection, int badgeNum)
        {
            DataTable resultat = dataconnection.Select(
                "select MODELEBADGE from MODELEBADGE_FOR_BADGES where " + badgeNum.ToString() + " between BADGE_DEBUT and BADGE_FIN");
            // Returns the model only when exactly one range holds the number: badge 1500 inside
            // 1000–1999 alone gives that row's MODELEBADGE, while no range or two overlapping
            // ranges give ModeleUnknown.
            if (resultat.Rows.Count == 1)
                return (ModeleBadge)resultat.Rows[0][0];
            return ModeleBadge.ModeleUnknown;
        }

        /// <summary>
        /// Loads global display defaults into ReaderBase statics first, then, if a reader is given,
        /// its own LECTEUR row. Each per-reader display flag falls back to the global value when
        /// its column is null or cannot be read.
        /// </summary>
        public static void LoadReader(DataConnectionOCS dataconnection, ReaderBase reader)
        {
            DataTable paramDataTable; DataRow paramDataRow;
            try
            {
                // The LECTEUR row with id 0 supplies the global balance display settings; a
                // failure anywhere in this block leaves the statics as they were and the reader
                // still loads.
                ReaderBase.displayPhotoGeneral = (dataconnection.SelectInt("select DISPLAY_PHOTOS from TOUCHPANEL_PARAMS") == 1);
                paramDataTable = dataconnection.Select("select * from LECTEUR where id=0");
                if (paramDataTable != null && paramDataTable.Rows.Count != 0)
                {
                    paramDataRow = paramDataTable.Rows[0];
                    try
                    {
                        if (paramDataRow["DISPLAY_SOLDE"] != System.DBNull.Value) ReaderBase.displaySoldeGeneral = ((int)paramDataRow["DISPLAY_SOLDE"] == 1);
                        if (paramDataRow["DISPLAY_SOLDE_STUDENT"] != System.DBNull.Value) ReaderBase.displaySoldeStudentGeneral = ((int)paramDataRow["DISPLAY_SOLDE_STUDENT"] == 1);
                        if (paramDataRow["DISPLAY_SOLDE_POSTPAIEMENT"] != System.DBNull.Value) ReaderBase.displaySoldePostpaiementGeneral = ((int)paramDataRow["DISPLAY_SOLDE_POSTPAIEMENT"] == 1);
                    }
                    catch { }
                }
            }
            catch { }

            if (reader == null) return;

            DataTable datatable = dataconnection.Select("select * from LECTEUR where id=" + reader.Id.ToString());
            if (datatable == null || datatable.Rows.Count == 0)
            {
                // With no matching row, the reader's Id is set to 0 and its other fields are left
                // unchanged.
                reader.Id = 0;
            }
            else
            {
                DataRow row = datatable.Rows[0];
                if (row["designation"] != System.DBNull.Value)
                    reader.name = row["designation"].ToString();
                if (row["service"] != System.DBNull.Value)
                    reader.service = (Service)(int)row["service"];
                if (row["prestation"] != System.DBNull.Value)
                    reader.prestationResa = (int)row["prestation"];
                if (row["repas"] != System.DBNull.Value)
                    reader.repasResa = (int)row["repas"];
				reader.noRecordPassage = DMIDataRow.getInt_CheckExists(row, "NO_RECORD_PASSAGE") == 1;
                reader.AntiPassBack_sec = DMIDataRow.getInt_CheckExists(row, "ANTI_PASS_BACK_SEC");

                // Tri-state: 1 gives True, any other value False, and null Unknown.
                if (row["entree"] != System.DBNull.Value)
                {
                    if ((int)row["entree"] == 1) reader.entree = DMIBool.True;
                    else reader.entree = DMIBool.False;
                }
                else reader.entree = DMIBool.Unknown;

                try
                {
                    // An exception here, such as a missing column, leaves service_hors_resa at its
                    // current value.
                    if (!row.IsNull("service_hors_resa"))
                        reader.service_hors_resa = (Service)(int)row["service_hors_resa"];
                }
                catch { }

                try
                {
                    if (row["display_photo"] != System.DBNull.Value)
                        reader.display_photo = ((int)row["display_photo"] == 1);
                    else
                        reader.display_photo = ReaderBase.displayPhotoGeneral;
                }
                catch
                {
                    reader.display_photo = ReaderBase.displayPhotoGeneral;
                }

                try
                {
                    if (!row.IsNull("DISPLAY_SOLDE"))
                        reader.display_solde = ((int)row["DISPLAY_SOLDE"] == 1);
                    else
                        reader.display_solde = ReaderBase.displaySoldeGeneral;
                    if (!row.IsNull("DISPLAY_SOLDE_STUDENT"))
                        reader.display_solde_student = ((int)row["DISPLAY_SOLDE_STUDENT"] == 1);
                    else
                        reader.display_solde_student = ReaderBase.displaySoldeStudentGeneral;
                    if (row["DISPLAY_SOLDE_POSTPAIEMENT"] != System.DBNull.Value)
                        reader.display_solde_postpaiment = ((int)row["DISPLAY_SOLDE_POSTPAIEMENT"] == 1);
                    else
                        reader.display_solde_postpaiment = ReaderBase.displaySoldePostpaiementGeneral;
                }
                catch
                {
                    reader.display_photo = ReaderBase.displayPhotoGeneral;
                    reader.display_solde = ReaderBase.displaySoldeGeneral;
                    reader.display_solde_student = ReaderBase.displaySoldeStudentGeneral;
                    reader.display_solde_postpaiment = ReaderBase.displaySoldePostpaiementGeneral;
                }
            }
        }

        public static void setReaderConnexionInfo(DataConnectionOCS dataconnection, int readerID, string connexionInfo)
        {
            // Does nothing without a connection; the text goes through DMIFirebird.quotedStr and
            // update errors are ignored.
            if (dataconnection == null) return;
            try
            {
                dataconnection.Exec("update LECTEUR set connexionInfo=" + DMIFirebird.quotedStr(connexionInfo) +
                    " where ID = " + readerID.ToString());
            }
            catch { }
        }

        /// <summary>
        /// Same connection-info update, followed by the panel model and a connection log row. The
        /// model update sits in a delegate so it can be run twice: if the first run throws, a
        /// MODELE column is added to LECTEUR_TOUCHPANEL and the update runs once more, with its
        /// errors ignored.
        /// </summary>
        public static void setReaderConnexionInfo(DataConnectionOCS dataconnection, int readerID, string connexionInfo, ModeleTouchPanel modele)
        {
            if (dataconnection == null) return;
            try
            {
                dataconnection.Exec("update LECTEUR set connexionInfo=" + DMIFirebird.quotedStr(connexionInfo) +
                    " where ID = " + readerID.ToString());
            }
            catch { }
            MethodInvoker deleg=new MethodInvoker(
                delegate()
                {
                    // An unknown model writes nothing.
                    if(modele != ModeleTouchPanel.unknown)
                    dataconnection.Exec("update LECTEUR_TOUCHPANEL set modele =" + DMIFirebird.quotedStr(modele.ToString()) +
                            " where ID = " + readerID.ToString());
                }
                );
            try
            {
                deleg.Invoke();
            }
            catch
            {
                dataconnection.Exec("alter table LECTEUR_TOUCHPANEL add MODELE VARCHAR(20)");
                try { deleg.Invoke(); }
                catch { }
            }
            try 
            {
                // The log insert takes its id from the LECTEUR_LOG generator and runs only when
                // that table exists.
                if (tableExists(dataconnection, "LECTEUR_LOG"))
                    dataconnection.Exec("insert into LECTEUR_LOG (id,lecteur,jour_heure,connected) values (gen_id(LECTEUR_LOG,1)," + readerID.ToString() + ",CURRENT_TIMESTAMP,1) "); 
            }
            catch { }
        }


        /// <summary>
        /// Returns one line per touch panel seen connected today, as "time : id - designation -
        /// connection info - model", where the time is its latest connection. coalesce keeps a null
        /// column from turning the whole concatenation into null.
        /// </summary>
        public static List<String> getTouchPanelConnectedInfos(DataConnectionOCS dataconnection)
        {
            List<String> infosList = new List<string>();
            DataTable result = dataconnection.Select(
                "select  l.id ||' - '||coalesce(l.DESIGNATION,'')||' - '||coalesce(l.CONNEXIONINFO,'')||' - '||coalesce(t.MODELE,'') as infos, max(log.JOUR_HEURE) as lastconnection " +
                " from LECTEUR_LOG log " +
                " join LECTEUR_TOUCHPANEL t on t.id = log.LECTEUR " +
                " join LECTEUR l on l.id = log.LECTEUR " +
                " where cast(log.JOUR_HEURE as date) = CURRENT_DATE and log.CONNECTED = 1 " +
                " group by l.id, l.DESIGNATION, l.CONNEXIONINFO, t.MODELE");
            foreach (DataRow row in result.Rows)
                infosList.Add(DMIDateTime.toStringHeureJourFr((DateTime)row[1]) + " : " + row[0]);
            return infosList;
        }

        public static byte[] GetPhoto(DataConnectionOCS dataconnection, int indivID)
        {
            // Without a connection the result is null; otherwise the connection is opened before
            // the reader runs, and null also comes back when the person has no PHOTO row.
            if (dataconnection == null) return null;
            dataconnection.Connect();
            String SQL = "select photo, individu " +
                            " from PHOTO where individu=" + indivID.ToString();
            using (FbCommand cmd = new FbCommand(SQL, dataconnection.Connection))
            using (FbDataReader reader = cmd.ExecuteReader())
            {
                while (reader.Read())
                {
                    // GetBytes with a null buffer returns the blob length, which sizes the array
                    // before the second call copies the bytes.
                    long blobSize = reader.GetBytes(0, 0, null, 0, Int32.MaxValue);
                    Byte[] blob = new Byte[blobSize];
                    reader.GetBytes(0, 0, blob, 0, (Int32)blobSize);
                    // Only the first matching row is used.
                    return photoCheckSize(blob);
               }
            }
            return null;
        }

        private static byte[] photoCheckSize(byte[] photo)
        {
            try
            {
                // Photos over 200000 bytes are passed through reduceToJpeg with a 200×200 size and
                // 40, then back to bytes; smaller photos, and any that fail to convert, come back
                // unchanged.
                if (photo.Length > 200000)
                {
                    using (Image source = DMI.ImageConverter.bytesToImage(photo))
                    using (Bitmap newphoto = DMI.ImageConverter.reduceToJpeg(source, new Size(200, 200), 40))
                        return DMI.ImageConverter.imageToBytes(newphoto);
                }
                else
                    return photo;
            }
            catch { return photo; }
        }

        public static DateTime havePhoto(DataConnectionOCS dataconnection, int indivID)
        {
            // Returns the date of the stored non-null photo, or OCSCommon.getNullDate() when there
            // is no connection, no photo or an error.
            try
            {
                if (dataconnection == null) return OCSCommon.getNullDate();
                dataconnection.Connect();
                String SQL = "select DATE_HEURE from PHOTO where individu=" + indivID.ToString() + " and photo is not null";
                object retour = dataconnection.SelectValue(SQL);
                if (retour != null)
                    return (DateTime)retour;
                else
                    return OCSCommon.getNullDate();
            }
            catch { return OCSCommon.getNullDate(); }
        }

        public static Image GetPhotoImg(DataConnectionOCS dataconnection, int indivID)
        {
            if (dataconnection == null) return null;
            return DMIConvert.StreamToImage(GetPhoto(dataconnection, indivID));
        }


        public static int getCountPassage(DataConnectionOCS dataconnection, Service service, bool withPassageRegul, int[] lecteurList)
        {
            int repas = 0;
            // Picks the meal filter, then counts for today: for restauration, the REPAS whose
            // hours contain the current time; for reservation, meal 2; otherwise 0, which drops
            // the meal filter.
            if (service == Service.C_Restauration)
                repas = dataconnection.SelectInt("select id from REPAS where current_time between cast(HEURE_DEBUT as time) and cast(HEURE_FIN as time)");
            else if (service == Service.C_Reservation )
                repas= 2;
            return getCountPassageOfRepas(dataconnection, repas, service, withPassageRegul, lecteurList, DateTime.Now);
        }
        /// <param name="repas">0 pas de repas 0 qu'il soit dedans 2 resa</param>
        public static int getCountPassageOfRepas(DataConnectionOCS dataconnection, int repas, Service service, bool withPassageRegul, int[] lecteurList, DateTime jour)
        {
            // Builds "4,5,6" from {4, 5, 6}; null or empty gives "", which drops the reader
            // filter.
            String listel = "";
            if (lecteurList != null)
                for (int i = 0; i < lecteurList.Length; i++)
                {
                    if(i == lecteurList.Length -1 )
                        listel += lecteurList[i].ToString() ;
                    else
                        listel += lecteurList[i].ToString() + ",";
                }
            // Counts passages that are not refused, or refused but forced. Reservations are
            // matched on DATE_REPAS_RESA and other services on jour. TYPE_PASSAGE 1 is excluded
            // unless withPassageRegul is true.
            string query = " select count(*) as CountPassages " +
            " from PASSAGE  where ((refus=0)or(refus>0 and forced=1)) " +
            " and service= " + ((int)service).ToString() +
            DMIFunctions.IfThen(service == Service.C_Reservation, " and DATE_REPAS_RESA = " + DMIFirebird.ToSQLJour(jour),
                                                                    " and jour = " + DMIFirebird.ToSQLJour(jour));
            if (repas != 0)
                query += " and idrepas= " + repas.ToString();
            if (!withPassageRegul)
                query += (" and TYPE_PASSAGE<>1 ");
            if (listel != "")
                query += " and lecteur in (" + listel + ") ";
            return dataconnection.SelectInt(query);
        }

        public static int getCountResasOfRepas(DataConnectionOCS dataconnection, int repas, bool withPassageRegul, int[] lecteurList, DateTime date_repas_resa)
        {
            String listel = "";
            if (lecteurList != null)
                for (int i = 0; i < lecteurList.Length; i++)
                {
                    if (i == lecteurList.Length - 1)
                        listel += lecteurList[i].ToString();
                    else
                        listel += lecteurList[i].ToString() + ",";
                }
            // Same count as getCountPassageOfRepas with the service fixed at 4, always matched on
            // DATE_REPAS_RESA.
            string query = " select count(*) as CountPassages " +
            " from PASSAGE  where ((refus=0)or(refus>0 and forced=1)) " +
            " and service = 4 " +
            " and DATE_REPAS_RESA = " + DMIFirebird.ToSQLJour(date_repas_resa);
            if (repas != 0)
                query += " and idrepas= " + repas.ToString();
            if (!withPassageRegul)
                query += (" and TYPE_PASSAGE<>1 ");
            if (listel != "")
                query += " and lecteur in (" + listel + ") ";
            return dataconnection.SelectInt(query);

        }

        public static int[,] getCountPassageByReader(DataConnectionOCS dataconnection, Service service, DateTime jourheure)
        {
            int repas = 0;
            // Like getCountPassage, but the meal comes from the time part of jourheure rather than
            // the current time, and counts are split per reader.
            if (service == Service.C_Restauration)
                repas = dataconnection.SelectInt("select id from REPAS where " + DMIFirebird.ToSQLHeureSeule(jourheure) + " between cast(HEURE_DEBUT as time) and cast(HEURE_FIN as time)");
            else if (service == Service.C_Reservation)
                repas = 2;
            return getCountPassageOfRepasByReader(dataconnection, service, repas, jourheure);
        }
        public static int[,] getCountPassageOfRepasByReader(DataConnectionOCS dataconnection, Service service, int repas,  DateTime jour)
        {
            string query = " select lecteur, count(*) as CountPassages " +
            " from PASSAGE  where ((refus=0)or(refus>0 and forced=1)) " +
            " and service= " + ((int)service).ToString() +
            " and jour = " + DMIFirebird.ToSQLJour(jour);
            if (repas != 0)
                query += " and idrepas= " + repas.ToString();
            query += " group by lecteur ";
            DataTable results = dataconnection.Select(query);
            // One row per reader: column 0 holds the reader id, or 0 when null, and column 1 its
            // count; readers 5 and 8 with 12 and 3 passages give {{5,12},{8,3}}.
            int[,] tab = new int[results.Rows.Count, 2];

            for (int i = 0; i < results.Rows.Count; i++)
            {
                if (results.Rows[i][0] != System.DBNull.Value)
                    tab[i, 0] = (int)results.Rows[i][0];
                else
                    tab[i, 0] = 0;
                // Convert.ToInt32 accepts whichever integer type the count comes back as, where a
                // direct cast would not.
                tab[i, 1] = Convert.ToInt32(results.Rows[i][1]);
            }
            return tab;
        }

        public static long lastPassageAdded(DataConnectionOCS dataconnection)
        {
            try
            {
                // gen_id with step 0 reads the PASSAGE generator without advancing it; any error
                // gives 0.
                return dataconnection.SelectInt64("select gen_id(PASSAGE,0) as lastpassage from rdb$database");
            }
            catch
            {
                return 0;
            }
        }

        public static int getPrestationOfRepas(DataConnectionOCS dataconnection, int repas)
        {
            // Finds the service-1 prestation whose access hours overlap the meal: either the
            // access starts inside the meal's [start, end), or it starts at or before the meal and
            // ends after the meal starts. A meal from 11:30 to 14:00 with access from 11:00 to
            // 12:00 matches through the second test.
            String sql =
                " select p.ID as prestation " +
                " from REPAS r, HEURE_ACCES h, PRESTATION p " +
                " left join ACCES a on a.valeur = p.id " +
                " where a.regroupement = 1 " +
                " and h.acces = a.id " +
                " and (((h.heure_debut >= r.heure_debut) and (h.heure_debut < r.heure_fin)) " +
                    "    or ((h.heure_debut <= r.heure_debut) and (h.heure_fin > r.heure_debut))) " +
                " and r.ID = " + repas.ToString() +
                " and p.service = 1";
            return dataconnection.SelectInt(sql);
        }

        public static DateTime getNextJourOfRepas(DataConnectionOCS dataconnection, int repas)
        {
            // Returns now plus the days to the next enabled weekday for the meal's prestation.
            // Columns 1 to 7 are lundi to dimanche, so row[i] is day i.
            String sql =
                " select p.id prestation,lundi,mardi,mercredi,jeudi,vendredi,samedi,dimanche " +
                " from REPAS r, HEURE_ACCES h, PRESTATION p " +
                " left join ACCES a on a.valeur = p.id " +
                " where a.regroupement = 1 " +
                " and h.acces = a.id " +
                " and (((h.heure_debut >= r.heure_debut) and (h.heure_debut < r.heure_fin)) " +
                    "    or ((h.heure_debut <= r.heure_debut) and (h.heure_fin > r.heure_debut))) " +
                " and r.ID = " + repas.ToString() +
                " and p.service = 1 ";
            DataTable data = dataconnection.Select(sql);
            // Only the first row is read; an empty result throws here.
            DataRow row = data.Rows[0];
            int numjourdujour = DMIDateTime.DayOfWeek_Lundi1(DateTime.Now);
            int numjourretour = 1;
            // Scans the days after today, then wraps round from 1 to 7, so today itself is only
            // reached a week ahead. With today 5 and only mardi set, i=6 and i=7 fail, i=1 fails,
            // and i=2 matches at 4 days. When no day is set, AccesException is thrown.
            for(int i= numjourdujour + 1;	i<= 7; 		i++)
            {
                if (((int)row[i]) == 1)
                    return DateTime.Now.AddDays(numjourretour);
                numjourretour++;
            }
            for(int i= 1;				i<= 7;		i++)
            {
                if (((int)row[i]) == 1)
                    return DateTime.Now.AddDays(numjourretour);
                numjourretour++;
            }
            throw new AccesException(codeAcces.No_resa_repas);
        }

        public static bool tableExists(DataConnectionOCS dataconnection, String tablename)
        {
            // True when the system table lists at least one field for the name, compared in upper
            // case.
            return dataconnection.SelectInt(
                "select  count(*) as N from rdb$relation_fields r " +
                    " where upper(rdb$relation_name)=" + DMIFirebird.ToSQLString(tablename.ToUpper())) > 0;
        }

        public static bool fieldExistsInTable(DataConnectionOCS dataconnection, String tablename, String fieldname)
        {
            // Same check, narrowed to one field name.
            return dataconnection.SelectInt(
                "select  count(*) as N from rdb$relation_fields r " +
                    " where upper(rdb$relation_name)=" + DMIFirebird.ToSQLString(tablename.ToUpper())+
                    " and upper(rdb$field_name) = " + DMIFirebird.ToSQLString(fieldname.ToUpper())) > 0;
        }

    }

    /// <summary>
    /// Plain id and designation pair; ToString gives "7 - name".
    /// </summary>
    public class OCSDatabaseObject
    {
        public int id;
        public string designation;
        public OCSDatabaseObject(int vid, string vdesignation)
        {
            id = vid;
            designation = vdesignation;
        }
        public override string ToString()
        {
            return id.ToString() + " - " + designation;
        }
    }
}
