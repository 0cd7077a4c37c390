/*
 * Keeps the rows of the HANDKEY_USERS table in an in-memory DataTable and moves them between a
 * Firebird database, XML files and UserInfos objects. It also stores reader settings, archived
 * users, user scores and meal pass counts. LoadUsersFromBase rebuilds both the adapter and
 * TableUsers. UpdateUser, RemoveUser and DisplayUsers then change rows in that table, and
 * SendMAJToBase pushes the pending changes through the adapter unless IsLoadedFromFile says the
 * table came from a file. While file rows are converted, RowsAreStringValues is set so that
 * GetUserInfosFromRow parses text instead of unboxing integers. Most messages go out through the
 * OnMsg event, which also relays the connection object's own messages.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Data;
using System.Windows;
using System.Windows.Forms;
using System.Xml;
using System.IO;
using System.Globalization;
using System.Runtime.CompilerServices;

using FirebirdSql.Data.FirebirdClient;

using DMI;
using System.Data.Common;

namespace HandKeyControl
{
   /// <summary>
   /// Description résumée de Data.
   /// </summary>
   /// 
   public class DataHK : Component
   {

      // privates
      private System.ComponentModel.Container components;

      // publics
      public static DataHK Data;
      /// <summary>
      /// Every FbCommand built in this class takes its connection from DataOCS, read again at each
      /// use, so DataOCS must be connected before any adapter here is filled.
      /// </summary>
      private FbConnection Connection { get { return DataOCS.Connection; } }

      public MIVENIX.DataConnectionOCS DataOCS;
      /// <summary>
      /// Created and loaded from the database on first use by GetCurrentRepas or GetCountPassage,
      /// then kept for the life of this object.
      /// </summary>
      private ListRepas RepasList;
      /// <summary>
      /// Backing delegate for the OnMsg event; every message helper checks it for null, so messages
      /// are dropped while nobody is subscribed.
      /// </summary>
      private EventMsg _onMsg = null;

      /// <summary>
      /// Replaced by each LoadUsersFromBase call, together with its insert, update and delete
      /// commands; SendMAJToBase does nothing while it is null.
      /// </summary>
      public FbDataAdapter UsersDA = null;
      /// <summary>
      /// Points either at the rows filled from the database or at the first table read from an XML
      /// file; IsLoadedFromFile tells which.
      /// </summary>
      public DataTable TableUsers = null;
      /// <summary>
      /// Built fresh by LoadTableUsersOfLecteur for each file export; it has no adapter attached
      /// and is never sent to the database.
      /// </summary>
      public DataTable TableUsersOfLecteur = null;
      /// <summary>
      /// These three counters are raised by UpdateUser and RemoveUser, and are set back to zero
      /// only after a SendMAJToBase whose adapter Update succeeds.
      /// </summary>
      public int CountNewUser;
      public int CountMAJUser;
      public int CountRemoveUser;
      /// <summary>
      /// Set by LoadTableUsersFromFile and cleared by LoadUsersFromBase; while it is true,
      /// SendMAJToBase sends nothing, and UpdateUser and RemoveUser reload from the database first.
      /// </summary>
      public bool IsLoadedFromFile;
      /// <summary>
      /// Tells GetUserInfosFromRow to parse column values as strings. GetUsersFromFile sets it and
      /// clears it around its loop, and GetUserInfosFromRow also turns it on by itself when an
      /// authorityLevel value will not unbox as an int.
      /// </summary>
      private bool RowsAreStringValues;

      /// <summary>
      /// With CurrentDay, this holds the last meal and day seen by CurrentRepasChange. Both start
      /// at their defaults, so the first call always reports a change.
      /// </summary>
      private int CurrentRepas;
      private DateTime CurrentDay;

      /// <summary>
      /// Builds the connection object, hooks its events, connects, and then loads every user.
      /// Because of this, creating a DataHK already needs a reachable database.
      /// </summary>
      public DataHK()
      {
         this.DataOCS = new MIVENIX.DataConnectionOCS();

         DataOCS.OnConnect += new EventHandler(OnConnect);
         DataOCS.OnDisconnect += new EventHandler(OnDisconnect);
         // Asks the connection object to reset itself after a Firebird exception; what the reset
         // does is handled inside DataOCS.
         DataOCS.ResetOnFbException = true;
         //on me détournee les message du dataOCS pour les afficher dans la popup console
         DataOCS.OnMsg += new MIVENIX.DataConnectionOCS.MsgEventHandler(MsgEvent);

         // The connect must come before LoadUsersFromBase, because the adapter built there runs
         // its select through DataOCS.Connection at once.
         DataOCS.Connect();

         // A null list takes the unfiltered branch, so the whole HANDKEY_USERS table is read into
         // TableUsers.
         LoadUsersFromBase(false,null);

         InitializeComponent();

      }

      #region memo
      /*
      HandKey_user:
          Structure:
              struct userInfo 
              {
                              //registered information
                              unsigned char userID[32];               //user ID (always 31 byte long)
                              unsigned char smartCardUIDReq;                  //Smart card UID Request
                              unsigned char smartCardUID[32];                 //Smart card UID
                              unsigned char smartCardConfigCode;              //Smart card configuration code
                              unsigned char pinReq;                           //PIN request
                              unsigned char pin[8];                           //PIN
                              unsigned char verificationReq;                  //Operation mode switching flag
                              unsigned char verificationMode;                 //Mode of verification
                              unsigned int  authorityLevel;                   //Authority level
                              unsigned int  rejectThreshold;                  //Reject threshold
                              short t0[193];          /  //Template ID0
                              short t1[193];          //  //Template ID1
                              short t2[193];          1  //Template ID2
                              short t3[193];          1  //Template ID3
                              short t4[193];          1  //Template ID4
                              short t5[193];          1  //Template ID5
                              short t6[193];          1  //Template ID6
                              short t7[193];          1  //Template ID7
                              short t8[193];          /  //Template ID8
                              unsigned char isAdmin;

                              unsigned char hand9;
                              unsigned char handID9[16];
                              unsigned char hand18;
                              unsigned char handID18[16];

                              short t9[193];

                              short t10[193];
                              short t11[193];
                              short t12[193];
                              short t13[193];
                              short t14[193];
                              short t15[193];
                              short t16[193];
                              short t17[193];
                              short t18[193];
                          }
          CREATE TABLE "HANDKEY_USERS" 
          (
           "ID" INTEGER ,
           "INDIVIDU" INTEGER,    
           "authorityLevel" INTEGER,
           "rejectThreshold" INTEGER,
           "t0" INTEGER,
           "t1" INTEGER,
           "t2" INTEGER,
           "t3" INTEGER,
           "t4" INTEGER,
           "t5" INTEGER,
           "t6" INTEGER,
           "t7" INTEGER,
           "t8" INTEGER,
           "ISADMIN" INTEGER 
         );

       */
      #endregion

      private void InitializeComponent()
      {
      }

      /// <summary>
      /// Every message relayed from DataOCS is marked as an error, whatever it says.
      /// </summary>
      public void MsgEvent(object sender, MsgEventArgs me)
      {
         if (me != null && _onMsg != null) _onMsg(me.msg, MessageType.error);


      }
      protected void OnConnect(object sender, EventArgs e)
      {
      }
      protected void OnDisconnect(object sender, EventArgs e)
      {
      }

      #region Dispose

      /// <summary> 
      /// Nettoyage des ressources utilisées.
      /// </summary>
      protected override void Dispose(bool disposing)
      {
         if (disposing)
         {
            if (components != null)
            {
               components.Dispose();
            }

         }
         base.Dispose(disposing);
      }

      #endregion

      /// <summary>
      /// Returns an empty string when no connection object exists; otherwise the text comes from
      /// DataOCS.
      /// </summary>
      public string GetDBConnect()
      {
         if (DataOCS != null)
            return DataOCS.GetDBConnect();
         return "";
      }

      /// <summary>
      /// This and the next three helpers pass the SQL text straight to DataOCS, so their exceptions
      /// reach the caller.
      /// </summary>
      public DataTable SQLgetData(string sql)
      {
         return DataOCS.Select(sql);

      }

      public void Disconnect()
      {
         DataOCS.Disconnect();
      }
      public object SQLSelectScalar(string sql)
      {
         return DataOCS.SelectValue(sql);
      }

      public void ExecSQL(string sql)
      {
            DataOCS.Exec(sql);
      }

      /// <summary>
      /// Adds an "-ERREUR : " prefix; displayInfo below adds only "-". Both send nothing when OnMsg
      /// has no subscriber.
      /// </summary>
      public void displayError(string msg)
      {
         if (_onMsg!=null) _onMsg("-ERREUR : " + msg, MessageType.error);
      }

      public void displayInfo(string msg)
      {
         if (_onMsg != null) _onMsg("-" + msg, MessageType.info);
      }


      #region public event EventMsg OnMsg
      public event EventMsg OnMsg
      {
         // Synchronized accessors lock the instance while a handler is added or removed, so
         // concurrent subscriptions do not lose each other.
         [MethodImpl(MethodImplOptions.Synchronized)]
         add { _onMsg += value; }
         [MethodImpl(MethodImplOptions.Synchronized)]
         remove { _onMsg -= value; }
      }
      #endregion

      /// <summary>
      /// Rebuilds a comma list from only the parts that parse as integers, so the result can be
      /// pasted into an SQL "in (...)". For example, " 12, x,+7" becomes "12,7". A list with no
      /// valid number becomes "0", so the query still matches only ID 0, while null returns an
      /// empty string.
      /// </summary>
      private static string SafeIdList(string idList)
      {
         if (idList == null) return "";
         string safeList = "";
         foreach (string id in idList.Split(','))
         {
            int value;
            if (int.TryParse(id.Trim(), out value))
            {
               if (safeList != "") safeList = safeList + ",";
               safeList = safeList + value.ToString();
            }
         }
         if (safeList == "") safeList = "0";
         return safeList;
      }

      /// <summary>
      /// Builds a new list on each call with the fourteen HANDKEY_USERS columns, each as a 4-byte
      /// Integer parameter named "@" plus the column name and bound to that column. Both the insert
      /// and the update commands are generated from this order.
      /// </summary>
      private ArrayList GetTableUsersFieldList()
      {
         ArrayList tmpFields = new ArrayList();
         tmpFields.Add(new FbParameter("@ID", FbDbType.Integer, 4, "ID"));
         tmpFields.Add(new FbParameter("@INDIVIDU", FbDbType.Integer, 4, "INDIVIDU"));
         tmpFields.Add(new FbParameter("@authorityLevel", FbDbType.Integer, 4, "authorityLevel"));
         tmpFields.Add(new FbParameter("@rejectThreshold", FbDbType.Integer, 4, "rejectThreshold"));
         tmpFields.Add(new FbParameter("@t0", FbDbType.Integer, 4, "t0"));
         tmpFields.Add(new FbParameter("@t1", FbDbType.Integer, 4, "t1"));
         tmpFields.Add(new FbParameter("@t2", FbDbType.Integer, 4, "t2"));
         tmpFields.Add(new FbParameter("@t3", FbDbType.Integer, 4, "t3"));
         tmpFields.Add(new FbParameter("@t4", FbDbType.Integer, 4, "t4"));
         tmpFields.Add(new FbParameter("@t5", FbDbType.Integer, 4, "t5"));
         tmpFields.Add(new FbParameter("@t6", FbDbType.Integer, 4, "t6"));
         tmpFields.Add(new FbParameter("@t7", FbDbType.Integer, 4, "t7"));
         tmpFields.Add(new FbParameter("@t8", FbDbType.Integer, 4, "t8"));
         tmpFields.Add(new FbParameter("@ISADMIN", FbDbType.Integer, 4, "ISADMIN"));

         return tmpFields;
      }

      /// <summary>
      /// Sets the reject threshold of every stored user to zero with one statement; any failure is
      /// swallowed without a message.
      /// </summary>
      public void setRejectTo_zero_forAllUsers()
      {
         try
         {
            ExecSQL("update HANDKEY_USERS set REJECTTHRESHOLD = 0");
         }
         catch
         {

         }
      }

      /// <summary>
      /// Initialise la table des users à vide
      /// </summary>
      public void InitTableUserVide()
      {
         // The empty list is ignored because vide is true; the table gets the columns and only
         // rows whose ID is 0.
         LoadUsersFromBase(true, "");

      }

      /// <summary>
      /// Rebuilds UsersDA with matching select, insert, update and delete commands and refills
      /// TableUsers from the database. With vide the select keeps only ID 0. A non-empty list keeps
      /// the listed IDs, and null or empty reads everything. Unsent changes in the previous
      /// TableUsers are dropped, because the table is replaced.
      /// </summary>
      public void LoadUsersFromBase(bool vide, string usersList)
      {
         if (_onMsg != null)
            _onMsg("-Chargement des users  ", MessageType.info);

         this.IsLoadedFromFile = false;
         ArrayList tmpParams = this.GetTableUsersFieldList();

         string fields = "";
         string quotedFields = "";

         //sql : SELECT * FROM HANDKEY_USERS;
         UsersDA = new FbDataAdapter();
         // AddWithKey makes Fill bring the key information along with the columns. Rows.Find, used
         // later in UpdateUser, RemoveUser and DisplayUsers, relies on that primary key.
         UsersDA.MissingSchemaAction = MissingSchemaAction.AddWithKey;

         if (vide)
         {
            UsersDA.SelectCommand = new FbCommand("SELECT * FROM HANDKEY_USERS where ID=0", Connection);
         }
         else
         {
            if (usersList != "" && usersList != null)
            {
               UsersDA.SelectCommand = new FbCommand("SELECT * FROM HANDKEY_USERS where ID in (" + SafeIdList(usersList) + ") order by ID", Connection);
            }
            else
            {
               UsersDA.SelectCommand = new FbCommand("SELECT * FROM HANDKEY_USERS order by ID", Connection);
            }
         }
         // Joins the source columns and the parameter names into two lists, for example
         // "ID,INDIVIDU,..." and "@ID,@INDIVIDU,...". They give an INSERT whose values line up
         // with the parameters one for one.
         for (int i = 0; i < tmpParams.Count; i++)
         {
            FbParameter param = (FbParameter)tmpParams[i];
            if (i == 0)
            {
               fields = param.SourceColumn;
               quotedFields = param.ParameterName;
            }
            else
            {
               fields = fields + "," + param.SourceColumn;
               quotedFields = quotedFields + "," + param.ParameterName;
            }
         }
         UsersDA.InsertCommand = new FbCommand("INSERT INTO HANDKEY_USERS (" + fields + ") VALUES (" + quotedFields + ")", Connection);

         foreach (FbParameter tmpParam in tmpParams)
            UsersDA.InsertCommand.Parameters.Add(tmpParam);

         //UPDATE ATABLE SET F1 = @F1, F2 = @F2, F3 = @F3 WHERE F4 = @0
         string SQLSets = "";
         // Builds "ID=@ID,INDIVIDU=@INDIVIDU,..." for the update, in the same column order as the
         // parameter list.
         for (int i = 0; i < tmpParams.Count; i++)
         {
            FbParameter param = (FbParameter)tmpParams[i];
            if (i == 0)
            {
               SQLSets = SQLSets + param.SourceColumn + "=" + param.ParameterName;
            }
            else
            {
               SQLSets = SQLSets + "," + param.SourceColumn + "=" + param.ParameterName;
            }
         }
         UsersDA.UpdateCommand = new FbCommand("update HANDKEY_USERS set " + SQLSets + " where ID=@ID", Connection);
         // The update command gets its own parameter objects (one cannot belong to two commands).
         // It sets every column, ID included, and finds the row through @ID.
         foreach (FbParameter tmpParam in this.GetTableUsersFieldList())
            UsersDA.UpdateCommand.Parameters.Add(tmpParam);
         // The delete command needs only the key, bound to the ID column of each row the adapter
         // deletes.
         UsersDA.DeleteCommand = new FbCommand("delete from HANDKEY_USERS where ID=@ID", Connection);
         UsersDA.DeleteCommand.Parameters.Add("@ID", FbDbType.Integer, 4, "ID");


         this.TableUsers = new DataTable("HANDKEY_USERS");
         // With vide, Fill still creates the columns and key, so rows can later be added to an
         // otherwise empty table.
         UsersDA.Fill(TableUsers);
      }
      /// <summary>
      /// Replaces TableUsers with the file's first table. The adapter is left as it was, but
      /// IsLoadedFromFile stops SendMAJToBase from using it.
      /// </summary>
      public void LoadTableUsersFromFile(string filename)
      {
         TableUsers = this.GetTableUserFromFile(filename);
         this.IsLoadedFromFile = true;
      }

      public void LoadTableUsersFromFile()
      {
         LoadTableUsersFromFile("");
      }
      private DataTable GetTableUserFromFile()
      {
         return this.GetTableUserFromFile("");
      }
      /// <summary>
      /// An empty name opens a file dialog, and cancelling it throws. The XML is read with DTD
      /// processing prohibited and no resolver, so the reader fetches no external entities. The
      /// first table found in the file is returned, and a file with no table makes Tables[0] throw.
      /// </summary>
      private DataTable GetTableUserFromFile(string filename)
      {
         if (filename == "")
         {
            OpenFileDialog openFileDialog = new OpenFileDialog();
            openFileDialog.Filter = "xml files (*.xml)|*.xml";
            openFileDialog.FilterIndex = 1;

            if (openFileDialog.ShowDialog() == DialogResult.OK)
            {
               filename = openFileDialog.FileName; // 
            }
            else //Abandon
            {
               throw new Exception("Traitement abandonné");
            }
         }

         DataSet tmpDataset = new DataSet();

         XmlReaderSettings settings = new XmlReaderSettings();
         settings.DtdProcessing = DtdProcessing.Prohibit;
         settings.XmlResolver = null;
         using (XmlReader reader = XmlReader.Create(filename, settings))
         {
            tmpDataset.ReadXml(reader);
         }
         return tmpDataset.Tables[0];
      }

      /// <summary>
      /// Mise à jour de la liste des users à partir du fichier, mise à jour de la base si MAJBase vrai
      /// </summary>
      /// <param name="MAJbase"></param>
      public void UpdateTableUserFromFile(bool MAJbase, string filename)
      {
         // GetUsersFromFile leaves the file's rows in TableUsers. UpdateUsers then reloads from
         // the database before applying them, so the database table is what gets changed.
         ArrayList UsersFromFile = this.GetUsersFromFile(filename);
         this.UpdateUsers(UsersFromFile, MAJbase);
      }

      public void SaveUsersToFile(string lecteurName, ArrayList Users, string directory)
      {
         // The lecteur table is rebuilt from the list on each call, so it never still belongs to
         // the DataSet of an earlier save.
         this.LoadTableUsersOfLecteur(Users);
         SaveTableUsersToFile(this.TableUsersOfLecteur, lecteurName, directory);
      }
      public void SaveUsersToFile(string lecteurName, ArrayList Users, bool CanChangeFileName)
      {
         this.LoadTableUsersOfLecteur(Users);
         SaveTableUsersToFile(this.TableUsersOfLecteur, lecteurName, CanChangeFileName);
      }

      /// <summary>
      /// Sauvegarde dans le répertoire donné un fichier xml portant le nom du lecteur+date heure courrante
      /// </summary>
      /// <param name="directory"></param>
      public void SaveTableUsersToFile(DataTable Table, string lecteurName, string directory)
      {

         DataSet tmpDataset = new DataSet();
         // DataSet.Tables.Add throws if the table already belongs to another DataSet, so the table
         // passed in must not be in one.
         tmpDataset.Tables.Add(Table);

         string filename = "";
         if (lecteurName == "")
            lecteurName = "HandKey_users";
         // The stamp is 14 characters long; ArchiveUsersFile relies on that when it cuts it out of
         // the name.
         filename = lecteurName + ". " + System.DateTime.Now.ToString("dd.MM.yy HH.mm") + ".xml";

         // The directory is created when missing. With an empty directory, the bare file name is
         // written relative to the current working directory.
         if (directory != "")
         {
            if (!Directory.Exists(directory))
               Directory.CreateDirectory(directory);
            filename = DMIFileNameFunctions.Concat(directory, filename);
         }

         tmpDataset.WriteXml(filename);

      }
      /// <summary>
      /// Same file layout as the overload above. When CanChangeFileName is true, a save dialog
      /// starts on the default name, and cancelling throws. Otherwise the default name is written
      /// in the current directory.
      /// </summary>
      public void SaveTableUsersToFile(DataTable Table, string lecteurName, bool CanChangeFileName)
      {

         DataSet tmpDataset = new DataSet();
         tmpDataset.Tables.Add(Table);

         string filename = "";
         if (lecteurName == "")
            lecteurName = "HandKey_users";
         string DefaultFileName = lecteurName + ". " + System.DateTime.Now.ToString("dd.MM.yy HH.mm") + ".xml";

         if (CanChangeFileName)
         {
            SaveFileDialog dlg = new SaveFileDialog();
            dlg.Filter = "xml files (*.xml)|*.xml";
            dlg.FilterIndex = 1;
            dlg.FileName = DefaultFileName;

            if (dlg.ShowDialog() == DialogResult.OK)
            {
               filename = dlg.FileName; // Set filename to specified filename
            }
            else //Abandon
            {
               throw new Exception("Traitement abandonné");
            }
         }
         // Reached with an empty name only when no dialog was shown, because a cancelled dialog
         // has already thrown.
         if (filename == "") filename = DefaultFileName;
         tmpDataset.WriteXml(filename);

      }
      /// <summary>
      /// Reads the file, then deletes every database user. If the file dialog is cancelled or
      /// the XML fails to load, the database users stay.
      /// </summary>
      public void SaveFileUserToBase_DeleteExisting()
      {

         // This overload always opens the file dialog, so a cancel throws here, before anything is
         // deleted.
         DataTable Users = GetTableUserFromFile();

         this.DeleteAllUsersFromBase();
         // Reloads an empty table with a new adapter and clears IsLoadedFromFile, so the
         // SendMAJToBase below is not skipped.
         this.InitTableUserVide();

         //On ajoute et update sans créer de nouveaux id puisque déjâ fait apriori
         foreach (DataRow userRow in Users.Rows)
         {
            try
            {
               // ImportRow copies each file row into the database-shaped table by column name; a
               // row that fails is reported and skipped while the others go on.
               this.TableUsers.ImportRow(userRow);
            }
            catch (Exception e)
            {
               displayError("Erreur TableUsers.ImportRow " + e.Message);
            }
         }

         this.SendMAJToBase();


      }

      /// <summary>
      /// Charge la table des users du lecteur avec les users de la liste
      /// </summary>
      /// <param name="Users"></param>
      public void LoadTableUsersOfLecteur(ArrayList Users)
      {
         // A separate adapter used only to get the HANDKEY_USERS column layout through the ID=0
         // select; TableUsers and UsersDA are left untouched.
         FbDataAdapter UserOfLDA = new FbDataAdapter();

         //sql : SELECT * FROM HANDKEY_USERS;

         UserOfLDA.SelectCommand = new FbCommand("SELECT * FROM HANDKEY_USERS where ID=0", Connection);
         this.TableUsersOfLecteur = new DataTable("HANDKEY_USERS");
         UserOfLDA.Fill(TableUsersOfLecteur);
         DataRow NewUserRow;
         foreach (UserInfos User in Users)
         {
            try
            {
               NewUserRow = this.TableUsersOfLecteur.NewRow();
               // Only ID, authorityLevel, rejectThreshold and t0 to t8 are set; INDIVIDU and
               // ISADMIN keep whatever NewRow gives them.
               LoadUserInRow(User, NewUserRow);
               this.TableUsersOfLecteur.Rows.Add(NewUserRow);
            }
            catch
            {
               // A user whose ID does not parse or whose values do not fit the columns is reported
               // and left out; the others are still added.
               displayError("Impossible d'ajouter le user " + User._IDRead + " à la table");
            }
         }


      }

      public ArrayList GetUsersFromBase()
      {
         // Reloads every user from the database, so unsent changes in TableUsers are dropped
         // before the conversion.
         this.LoadUsersFromBase(false, "");
         ArrayList Users = new ArrayList();
         string idlogDisplayErreur = "";

         foreach (DataRow userRow in this.TableUsers.Rows)
         {
            idlogDisplayErreur = "";
            try
            {
               // The ID is read first, so the error message can name the row whose conversion
               // failed.
               idlogDisplayErreur = userRow["ID"].ToString();
               UserInfos User = this.GetUserInfosFromRow(userRow);
               Users.Add(User);
            }
            catch
            {
               displayError("Enregistrement du User " + idlogDisplayErreur + " invalide");
            }
         }
         return Users;
      }
      /// <summary>
      /// Reading the file replaces TableUsers and sets IsLoadedFromFile, which stays set after this
      /// call returns. A cancelled or unreadable file throws before the string-mode flag is
      /// touched.
      /// </summary>
      public ArrayList GetUsersFromFile(string filename)
      {
         LoadTableUsersFromFile(filename);
         ArrayList Users = new ArrayList();
         RowsAreStringValues = true; //les valeurs chargées du fichier XML sont des chaînes
         for (int i = 0; i < this.TableUsers.Rows.Count; i++)
         {
            try
            {
               // Lets the window process its pending messages between rows, so the interface keeps
               // responding during a long file.
               Application.DoEvents();
               Users.Add(this.GetUserInfosFromRow(TableUsers.Rows[i]));
            }
            catch (Exception Except)
            {
               displayError("Erreur User : " + Except.Message);
            }
         }
         // Cleared only after the loop; an exception from the file loading above leaves it
         // unchanged.
         RowsAreStringValues = false;
         return Users;

      }
      /// <summary>
      /// Converts a row into a UserInfos that carries the ID as text, authority level, reject
      /// threshold and templates t0 to t8; INDIVIDU and ISADMIN are not read. Null columns leave
      /// the UserInfos field as it was. In string mode each value goes through Byte.Parse, so "300"
      /// throws an OverflowException. Otherwise the boxed int is cast to byte, so 300 becomes 44.
      /// </summary>
      public UserInfos GetUserInfosFromRow(DataRow userRow)
      {


         UserInfos user = new UserInfos();
         user._IDRead = userRow["ID"].ToString();

         if (userRow["authorityLevel"] != System.DBNull.Value)
         {
            if (RowsAreStringValues)
            {
               user.authorityLevel = Byte.Parse(userRow["authorityLevel"].ToString());
            }
            else
            {
               try
               {
                  user.authorityLevel = (byte)(int)userRow["authorityLevel"];
               }
               catch
               {
                  // An authorityLevel that will not unbox as an int switches on string mode. It
                  // then stays on for the remaining columns, this row and later rows, until
                  // GetUsersFromFile clears it.
                  RowsAreStringValues = true;
                  user.authorityLevel = Byte.Parse(userRow["authorityLevel"].ToString());
               }
            }
         }
         if (userRow["rejectThreshold"] != System.DBNull.Value)
         {
            if (RowsAreStringValues)
            {
               user.reject = Byte.Parse(userRow["rejectThreshold"].ToString());
            }
            else
            {
               try
               {
                  user.reject = (byte)(int)userRow["rejectThreshold"];
               }
               catch
               {
                  // For these columns a failed unbox falls back to parsing the text, without
                  // changing the mode for later rows.
                  user.reject = Byte.Parse(userRow["rejectThreshold"].ToString());
               }
            }
         }
         // Nine template columns, t0 to t8, matching the ones listed in GetTableUsersFieldList.
         for (int i = 0; i < 9; i++)
         {
            if (userRow["t" + i.ToString()] != System.DBNull.Value)
            {
               if (RowsAreStringValues)
               {
                  user.Template[i] = Byte.Parse(userRow["t" + i.ToString()].ToString());
               }
               else
               {
                  try
                  {
                     user.Template[i] = (byte)(int)userRow["t" + i.ToString()];
                  }
                  catch
                  {
                     user.Template[i] = Byte.Parse(userRow["t" + i.ToString()].ToString());
                  }
               }
            }
         }
         return user;
      }

      /// <summary>
      /// DataAdapter.Update sends an insert, update or delete for each changed row according to its
      /// row state and marks those rows unchanged. If it throws, the counters keep their values.
      /// </summary>
      public void SendMAJToBase()
      {
         //Envoyé que s'il s'agit d'une base car après time out en mode en local on obtient une tableuser NULL....
         if (!this.IsLoadedFromFile && UsersDA != null)
         {
            UsersDA.Update(this.TableUsers);
            this.CountMAJUser = 0;
            this.CountNewUser = 0;
            this.CountRemoveUser = 0;
         }
      }

      /// <summary>
      /// Updates the users. et met à jour la base si Sendtobase=true
      /// </summary>
      /// <param name="users">The users.</param>
      /// <param name="SendToBase">if set to <c>true</c> [send to base].</param>
      public void UpdateUsers(ArrayList Users, bool SendToBase)
      {
         // The whole table is reloaded first, so each user is matched against current database
         // rows, and earlier unsent changes are dropped.
         this.LoadUsersFromBase(false, "");
         foreach (UserInfos User in Users)
         {
            // Each user is applied without sending, so at most one adapter Update runs for the
            // whole list.
            UpdateUser(User, false);
         }
         if (SendToBase)
         {
            this.SendMAJToBase();
         }
      }
      /// <summary>
      /// UPdate ou insert Un user dans la table et l'envoi sur la base si SendToBase=true
      /// </summary>
      /// <param name="User">The user.</param>
      /// <param name="SendtoBase">if set to <c>true</c> [sendto base].</param>
      public void UpdateUser(UserInfos User, bool SendToBase)
      {
         try
         {
            // Parsing the ID first sends a non-numeric ID straight to the error message, before
            // the table is reloaded or touched.
            int.Parse(User._IDRead);
            // A table read from a file has no key for Find and no adapter: the database's is loaded.
            if (this.TableUsers == null || this.IsLoadedFromFile)
            {
               this.LoadUsersFromBase(false, "");
            }
            // Rows.Find searches by the primary key brought in by AddWithKey; a null result means
            // the user is not in the table yet and gets a new row.
            DataRow userRow = this.TableUsers.Rows.Find(int.Parse(User._IDRead));
            bool NewRow = userRow == null;
            if (NewRow)
            {
               userRow = this.TableUsers.NewRow();
            }
            // The values are written before the row is added, so a value that does not fit throws
            // while the row is still detached and nothing is added.
            LoadUserInRow(User, userRow);
            if (NewRow)
            {
               this.TableUsers.Rows.Add(userRow);
            }
            // A new row raises CountNewUser and an existing one raises CountMAJUser; they are
            // zeroed again only after a successful send.
            if (NewRow)
            {
               this.CountNewUser++;
            }
            else
            {
               this.CountMAJUser++;
            }
            if (SendToBase)
            {
               this.SendMAJToBase();
            }
         }
         catch
         {
            displayError("Impossible d'ajouter le user " + User._IDRead + " à la table");
         }


      }
      /// <summary>
      /// Supprime un user de la table et de la base
      /// </summary>
      /// <param name="userId">The user id.</param>
      public void RemoveUser(int userId)
      {
         // Removes the user from the in-memory table and from the database. Any error is reported
         // with the user's ID and not thrown.
         try
         {
            if (this.TableUsers == null || this.IsLoadedFromFile)
            {
               this.LoadUsersFromBase(false, "");
            }
            DataRow userRow = this.TableUsers.Rows.Find(userId);
            if (userRow != null)
            {
               // DataRowCollection.Remove equals Delete followed by AcceptChanges, so the row
               // leaves the table outright. The SendMAJToBase that follows carries no delete for
               // it and only sends other pending changes.
               this.TableUsers.Rows.Remove(userRow);
               this.CountRemoveUser++;
               SendMAJToBase();
            }

            //Au cas ou la table de user soit locale
            try
            {
               // Also deletes by SQL, for when the row was not in memory. When the row was
               // already sent, this delete affects no rows and its failure is ignored.
               ExecSQL("delete from HANDKEY_USERS where ID=" + userId.ToString());
            }
            catch {  }
         }
         catch
         {
            // Reached when the reload, Find or send fails; the SQL delete has its own handler.
            displayError("Impossible de supprimer le user " + userId + " de la table Users");
         }
      }

      /// <summary>
      /// Writes the user's ID, authority level, reject threshold and t0 to t8 into the row.
      /// int.Parse throws on a non-numeric ID before any column is written.
      /// </summary>
      private void LoadUserInRow(UserInfos User, DataRow row)
      {

         row["ID"] = int.Parse(User._IDRead);
         row["authorityLevel"] = User.authorityLevel;
         row["rejectThreshold"] = User.reject;
         for (int i = 0; i < 9; i++)
         {
            row["t" + i.ToString()] = User.Template[i];
         }

      }
      /// <summary>
      /// Charge dans la table les users de la liste (ajout ou mise à jour des lignes)
      /// </summary>
      /// <param name="Users"></param>
      public void DisplayUsers(ArrayList Users)
      {
         //recupère d'abord la liste des ID à recuperer
         string IDlistecommaDelim = "";
         // The IDs are joined in list order, for example "12,40,7". SafeIdList later drops any
         // part that is not a number.
         int i;
         for (i = 0; i < Users.Count; i++)
         {

            if (i == 0)
            {
               IDlistecommaDelim = IDlistecommaDelim + ((UserInfos)Users[i])._IDRead;
            }
            else
            {
               IDlistecommaDelim = IDlistecommaDelim + "," + ((UserInfos)Users[i])._IDRead;
            }
         }
         // Only the listed users are loaded. An empty list makes LoadUsersFromBase read every
         // user, and an empty result after filtering matches only ID 0.
         LoadUsersFromBase(false, IDlistecommaDelim);

         // Rows are updated or added in the table but not sent, and the counters are not changed.
         // A user that fails is skipped without any message.
         foreach (UserInfos User in Users)
         {
            try
            {
               DataRow tmpRow;
               int.Parse(User._IDRead);
               tmpRow = this.TableUsers.Rows.Find(int.Parse(User._IDRead));
               bool NewRow = tmpRow == null;
               if (NewRow)
               {
                  tmpRow = TableUsers.NewRow();
               }
               tmpRow["ID"] = int.Parse(User._IDRead);
               tmpRow["authorityLevel"] = User.authorityLevel;
               tmpRow["rejectThreshold"] = User.reject;
               // The loop reuses i from the ID loop above, which has finished by now.
               for (i = 0; i < 9; i++)
               {
                  tmpRow["t" + i.ToString()] = User.Template[i];
               }

               if (NewRow)
               {
                  TableUsers.Rows.Add(tmpRow);
               }
            }
            catch
            {
            }
         }
      }

      /// <summary>
      /// Removes every stored user with a single statement, without touching TableUsers; an error
      /// reaches the caller.
      /// </summary>
      public void DeleteAllUsersFromBase()
      {
         DataOCS.Exec("delete from HANDKEY_USERS");

      }

      //*****ARCHIVE USER*****
      public void ArchiveUsers(int readerID, ArrayList Users, DateTime vDate)
      {
         // Archives the users one at a time, each with the same reader and date; the first failing
         // insert stops the loop by throwing.
         foreach (UserInfos User in Users)
         {
            this.ArchiveUser(readerID, User, vDate);
         }
      }

      // Identification de la main de l'utilisateur
      public void ArchiveUser(int readerID, UserInfos u, DateTime handDate)
      {
         // Positional insert with sixteen values, in this order: ID, null, authority level,
         // reject, t0 to t8, null, reader ID and date. The archive table's column order must match
         // it.
         String sql = "insert into HANDKEY_USERS_ARCHIVE values (";
         int j;
         sql = sql + int.Parse(u._IDRead).ToString() + ",null," + u.authorityLevel.ToString() + ',' + u.reject.ToString() + ",";
         for (j = 0; j < 9; j++)
         {
            sql = sql + u.Template[j].ToString() + ',';
         }
         sql = sql + "null," + readerID.ToString() + "," + DMIFirebird.ToSQLJourHeure(handDate) + ")";
         // The statement runs through the static Data instance, not through this object's own
         // DataOCS.
         Data.DataOCS.Exec(sql);
      }

      /// <summary>
      /// Archives the users of a file saved by SaveTableUsersToFile. For a name like "Hall. " plus
      /// the 14-character stamp plus ".xml", the first dot is at index 4, so "Hall" is looked up in
      /// LECTEUR and the stamp is read from index 6. A failed lookup leaves the reader ID at 0. An
      /// unreadable stamp makes DMI.GetValueForm.getDateTime supply the date.
      /// </summary>
      public void ArchiveUsersFile(string filename)
      {
         try
         {
            int readerID = 0;
            DateTime handDate = DateTime.Now;
            string shortFileName = DMIFileNameFunctions.ExtractFileName(filename);
            try
            {
               int indexpunkt = shortFileName.IndexOf('.');
               try
               {
                  // With no dot in the name, IndexOf returns -1 and Substring throws; the empty
                  // catch keeps the reader ID at 0.
                  string designation = shortFileName.Substring(0, indexpunkt);
                  readerID = Data.DataOCS.SelectInt("select id from LECTEUR where upper(designation)=" + DMIFirebird.quotedStr(designation.ToUpper()));
               }
               catch
               {

               }
               try
               {
                  string sdate = shortFileName.Substring(indexpunkt + 2, 14);
                  // In an exact format '.' and the space match literally, so only the digits have
                  // to fit dd, MM, yy, HH and mm.
                  handDate = System.DateTime.ParseExact(sdate, "dd.MM.yy HH.mm", CultureInfo.CurrentCulture);
               }
               catch
               {
                  handDate = DMI.GetValueForm.getDateTime("Fichier : " + filename);
               }
            }
            catch
            {

            }

            ArrayList Users = Data.GetUsersFromFile(filename);
            // GetUsersFromFile leaves the file's users in TableUsers: the database's are loaded back.
            Data.LoadUsersFromBase(false, "");
            Data.ArchiveUsers(readerID, Users, handDate);

         }
         catch (Exception ex)
         {
            // Any failure, including a cancelled or unreadable file, is only written to the
            // console and not thrown.
            DMI.DMIConsole.WriteLine(ex.Message);
         }
      }

      public void ArchiveUsersFile()
      {
         try
         {
            OpenFileDialog openFileDialog = new OpenFileDialog();
            openFileDialog.Filter = "xml files (*.xml)|*.xml";
            openFileDialog.FilterIndex = 1;

            // A cancelled dialog throws into the handler below, so the info line is not shown.
            if (openFileDialog.ShowDialog() == DialogResult.OK)
            {
               ArchiveUsersFile(openFileDialog.FileName);
            }
            else //Abandon
            {
               throw new Exception("Traitement abandonné");
            }
            displayInfo("- Fichier " + openFileDialog.FileName + " a été archivé");


         }
         catch (Exception ex)
         {
            DMI.DMIConsole.WriteLine(ex.Message);
         }

      }

      /// <summary>
      /// Records the last score of a user with a known ID. The ID comes from the HANDKEYUSER_SCORE
      /// generator, and the time is the server's current_timestamp. Nothing is written when the ID
      /// or the score is zero, and insert errors are swallowed.
      /// </summary>
      public void SaveUserScore(UserInfos user, HandAcces handAcces)
      {
         try
         {
            string sHandAcces;
            // The access value is stored as its underlying integer.
            sHandAcces = ((int)handAcces).ToString();
            if (user.GetID() != 0 && user.LastScore != 0)
               this.ExecSQL("Insert into HANDKEYUSER_SCORE (ID,HANDKEY_USERS,JOURHEURE,SCORE,HAND_ACCES) values (gen_id(HANDKEYUSER_SCORE,1)," + user.GetID().ToString() + ",current_timestamp," + user.LastScore.ToString() + "," + sHandAcces + ")");
         }
         catch
         {

         }
      }

      /// <summary>
      /// Returns true once each time the meal from the meal list or the calendar day differs from
      /// the stored pair, and stores the new pair. The first call always returns true because both
      /// fields start at their defaults.
      /// </summary>
      public bool CurrentRepasChange()
      {
         int newRepas = GetCurrentRepas();
         DateTime newDay = DateTime.Now.Date;
         if (newRepas != CurrentRepas || this.CurrentDay != newDay)
         {
            CurrentRepas = newRepas;
            this.CurrentDay = newDay;
            return true;
         }
         return false;
      }

      /// <summary>
      /// The meal list is loaded from the database only once per object; later changes in the base
      /// are not seen here.
      /// </summary>
      private int GetCurrentRepas()
      {
         if (RepasList == null)
         {
            RepasList = new ListRepas();
            RepasList.LoadFromBase();
         }
         return RepasList.GetCurrent();
      }

      public int GetCountPassageOfCurrentRepas()
      {
         return GetCountPassage(0);
      }
      /// <summary>
      /// Counts today's passages during the current meal, either accepted or forced. Reader 0 means
      /// all readers whose service column is 1; any other value limits the count to that reader. It
      /// returns 0 when the meal list gives no time condition.
      /// </summary>
      public int GetCountPassage(int lecteurID)
      {
         if (RepasList == null)
         {
            RepasList = new ListRepas();
            RepasList.LoadFromBase();
         }

         string RepasDebFinSQL = RepasList.GetCurrentRepasDebFinSQL("HEURE");
         string sql = "";
         if (RepasDebFinSQL == "")
         {
            return 0;
         }
         else
         {
            // JOUR is compared with a literal in dd.MM.yyyy form, and the meal's time condition on
            // the HEURE column comes from ListRepas.
            sql = "select count(*) from PASSAGE where  JOUR='" + System.DateTime.Now.ToString("dd.MM.yyyy") + "' and (refus=0 or forced=1) and " + RepasDebFinSQL;
            if (lecteurID != 0)
            {
               sql = sql + " and LECTEUR=" + lecteurID;
            }
            else
            {
               sql += " and service = 1";
            }
         }
         // Firebird count(*) comes back as an Int64 in dialect 3, so it is converted, not unboxed.
         return Convert.ToInt32(this.SQLSelectScalar(sql));

      }
      /*
      XML exemple :
      <?xml version="1.0" standalone="yes"?>
          <HANDKEY_USERS>
              <ID>1731</ID>
              <INDIVIDU>1731</INDIVIDU>
              <authorityLevel>2</authorityLevel>
              <rejectThreshold>5</rejectThreshold>
              <t0>65</t0>
              <t1>0</t1>
              <t2>0</t2>
              <t3>0</t3>
              <t4>0</t4>
              <t5>0</t5>
              <t6>0</t6>
              <t7>0</t7>
              <t8>0</t8>
              <ISADMIN>0</ISADMIN>
          </HANDKEY_USERS>
          <HANDKEY_USERS>
              <ID>1641</ID>
              ...
          </HANDKEY_USERS>
              ......
        */

      public ArrayList GetReadersFromBase(String lecteurManagedCommaList, int defautComNum)
      {
         ArrayList leReaders = new ArrayList();
         DataTable tb;
         try
         {
            // Looks for active readers that share both a bus ID and a COM number; finding any only
            // writes a warning, and errors in this check are ignored.
            tb = SQLgetData("select LH.busID,LH.comnum, count(LH.ID) from LECTEUR_HANDKEY LH join LECTEUR L on LH.id=L.id where actif=1 GROUP BY LH.busID, LH.comnum HAVING count(LH.id)>1");
            if (tb.Rows.Count > 0)
            {
               DMI.DMIConsole.WriteLine("Attention plusieurs BusID sont identiques dans la table LECTEUR_HANDKEY. Vérifier qu'ils ne sont pas sur le même port com");
            }
         }
         catch
         {

         }


         // A non-empty list limits the readers to the IDs that SafeIdList keeps; an empty string
         // loads all readers, whether active or not.
         tb = SQLgetData("select LH.*, L.designation from LECTEUR_HANDKEY LH join LECTEUR L on LH.id=L.id " + DMIFunctions.IfThen(lecteurManagedCommaList != "", " where  LH.id in (" + SafeIdList(lecteurManagedCommaList) + ")", ""));
         foreach (DataRow dr in tb.Rows)
         {
            try
            {
               int CB = 0;
               try
               {
                  // A null comBadge fails the cast, and the badge port stays 0.
                  CB = (int)dr["comBadge"];
               }
               catch { }
               // The bus ID is cast to byte, so values above 255 keep only their low byte.
               byte bus = (byte)(int)dr["busID"];
               DMIHandReader Reader = new DMIHandReader(dr["designation"].ToString(), (int)dr["ID"], bus);
               Reader.ComBadge = CB;
               Reader.IsActif = (int)dr["actif"] == 1;
               try
               {
                  Reader.ComNum = (int)dr["comnum"];
                  // A stored 0 takes the default port, while a null COM number fails the cast and
                  // gives 0 instead.
                  if (Reader.ComNum == 0)
                  {
                     Reader.ComNum = defautComNum;
                  }
               }
               catch
               {
                  Reader.ComNum = 0;
               }
               try
               {
                  // Missing or null control columns fall back to the same defaults in each block:
                  // control on, access checked and credit checked.
                  Reader.NoControl = (int)dr["NO_CONTROL"] == 1;
               }
               catch
               {
                  Reader.NoControl = false;
               }
               try
               {
                  // The database stores "no control" flags, so the checked properties are the
                  // inverse of the stored value: 0 means checked.
                  Reader.AccesChecked = (int)dr["NO_CONTROL_ACCES"] == 0;
               }
               catch
               {
                  Reader.AccesChecked = true;
               }
               try
               {
                  Reader.CreditChecked = (int)dr["NO_CONTROL_CREDIT"] == 0;
               }
               catch
               {
                  Reader.CreditChecked = true;
               }
               // A row that fails the cast of busID, ID or actif is skipped silently, and that
               // reader is missing from the returned list.
               leReaders.Add(Reader);
            }
            catch
            {

            }
         }
         return leReaders;
      }

      public void SaveReadersToBase(System.Collections.ArrayList vReaders)
      {
         // Saves the readers one at a time; a failed insert throws and leaves the readers after it
         // unsaved.
         foreach (DMIHandReader r in vReaders)
         {
            AddOrUpdateLecteur(r);
         }
      }


      /// <summary>
      /// Returns the new ID after an insert and 0 after an update. A failed insert is rolled back
      /// and its error thrown again; r.LecteurID keeps the generated ID.
      /// </summary>
      public int AddOrUpdateLecteur(DMIHandReader r)
      {
         // A reader counts as new when LECTEUR_HANDKEY has no row with its current ID.
         if (SQLSelectScalar("select id from LECTEUR_HANDKEY where ID=" + r.LecteurID) == null)
         {
            // GEN_ID returns a 64-bit value, so it is unboxed as Int64 and then narrowed to int.
            // It runs before the transaction, so a rolled-back insert still uses up a generator
            // value.
            r.LecteurID = (Int32)(Int64)SQLSelectScalar("select GEN_ID(LECTEUR,1) as id from rdb$database");
            DataOCS.StartTransaction();
            try
            {
               // Both inserts run in one transaction, so a LECTEUR row is never committed without
               // its LECTEUR_HANDKEY row. SERVICE is set to 1, which puts the reader in the
               // all-readers count of GetCountPassage.
               ExecSQL("insert into LECTEUR (id,designation,SERVICE)  values (" + r.LecteurID + "," + DMIFirebird.quotedStr(r.Designation) + ",1)");
               // The credit and access flags are written inverted, matching how GetReadersFromBase
               // reads them back. The COM number is written as it is here, while the update path
               // passes it through DMISQLFormat.NullIfZero.
               ExecSQL("insert into LECTEUR_HANDKEY (id,busid,combadge,actif,no_control,NO_CONTROL_CREDIT,NO_CONTROL_ACCES,COMNUM)  values (" + r.LecteurID + "," + r.Bus + "," + DMISQLFormat.NullIfZero(r.ComBadge) + "," + DMISQLFormat.boolToString(r.IsActif) + "," + DMISQLFormat.boolToString(r.NoControl) + "," + DMISQLFormat.boolToString(!r.CreditChecked) + "," + DMISQLFormat.boolToString(!r.AccesChecked) + "," + r.ComNum + ")");
               DataOCS.Commit();

            }
            catch
            {
               DataOCS.Rollback();
               throw;
            }

            return r.LecteurID;
         }
         else
         {
            // The two update statements run outside any transaction started here, so the first can
            // succeed while the second fails.
            ExecSQL("update LECTEUR set designation = " + DMIFirebird.quotedStr(r.Designation.ToString()) + " where id=" + r.LecteurID);
            ExecSQL("update LECTEUR_HANDKEY set combadge=" + DMISQLFormat.NullIfZero(r.ComBadge) + ",actif=" + DMISQLFormat.boolToString(r.IsActif) + ",BUSID=" + r.Bus + ",NO_CONTROL=" + DMISQLFormat.boolToString(r.NoControl) + ",NO_CONTROL_CREDIT=" + DMISQLFormat.boolToString(!r.CreditChecked) + ",NO_CONTROL_ACCES=" + DMISQLFormat.boolToString(!r.AccesChecked) + ",COMNUM=" + DMISQLFormat.NullIfZero(r.ComNum) + " where ID=" + r.LecteurID);
            return 0;
         }



      }

      public void UpdateLecteurActif(int lecteurID, bool isactif)
      {
         // Changes only the actif flag; the LECTEUR row is not touched.
         ExecSQL("Update LECTEUR_HANDKEY set actif=" + DMISQLFormat.boolToInt(isactif) + " where id=" + lecteurID);

      }

      public void RemoveLecteur(int id)
      {
         DataOCS.StartTransaction();
         try
         {
            // The LECTEUR_HANDKEY row is deleted before its LECTEUR row, and the transaction rolls
            // both back if either delete fails; the error is thrown again.
            ExecSQL("delete from LECTEUR_HANDKEY where id=" + id);
            ExecSQL("delete from LECTEUR where id=" + id);
            DataOCS.Commit();

         }
         catch
         {
            DataOCS.Rollback();
            throw;
         }
      }
   }
}
