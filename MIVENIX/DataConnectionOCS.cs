/*
 * Wraps one Firebird connection whose parameters come from an ini file, a
 * DatabaseConnectionParams, or a connect string. SetConnection turns those parameters into a
 * connection string. Each query opens the connection if it is closed, runs, and closes it again
 * unless a transaction is pending; StartTransaction keeps it open until Commit or Rollback. On
 * FbException the connection is closed outside a transaction, rebuilt when ResetOnFbException is
 * set and the error looks like a lost link, and the exception is rethrown. State changes are
 * relayed through OnConnect/OnDisconnect, and errors through OnMsg.
 */
using System;
using System.Data;
using System.Windows.Forms;
using System.Threading;
using DMI;
using System.ComponentModel;
using FirebirdSql.Data.FirebirdClient;

namespace MIVENIX
{
	public class DataConnectionOCS : Component, DMISQLInterface
	{
		/// <summary>
		/// ResetConnexion replaces this object with a new FbConnection, so references kept by
		/// callers then point to the old one.
		/// </summary>
		public FbConnection Connection;

		/// <summary>
		/// Non-null means a transaction is pending: every query binds its command to it and leaves
		/// the connection open.
		/// </summary>
		protected FbTransaction Transaction = null;
		/// <summary>
		/// Set before each statement runs, so it still holds the failing statement when an
		/// exception propagates.
		/// </summary>
		private string _lastSQL;
		protected DatabaseConnectionParams _baseParams;

		public string GetDBConnect()
		{
			return _baseParams.dbConnect;
		}

		/// <summary>
		/// False by default; only read when an FbException is handled.
		/// </summary>
		private bool _ResetOnFbException;
		public bool ResetOnFbException
		{
			set { _ResetOnFbException = value; }
		}

		public int DBPort
		{
			get { return _baseParams.portNumber; }
		}

		/// <summary>
		/// True once some caller has stored an instance in the static DataOCS field.
		/// </summary>
		public static bool IsCreated()
		{
			return (DataOCS != null);
		}

		/// <summary>
		/// contient la dernière requête envoyée au serveur
		/// </summary>
		public string lastSQL
		{
			get { return _lastSQL; }
		}

		private System.ComponentModel.Container components = null;

		public DataConnectionOCS()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();

			// Create connection
			_baseParams = getBaseParams();
			SetConnection();
		}

		public DataConnectionOCS(DatabaseConnectionParams v_baseParams)
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();

			// Create connection
			_baseParams = v_baseParams;
			SetConnection();
		}

		public DataConnectionOCS(string dbConnect)
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();

			// Create connection
			_baseParams = new DatabaseConnectionParams();
			_baseParams.dbConnect = dbConnect;
			SetConnection();
		}

		~DataConnectionOCS()
		{
			try
			{
				Disconnect();
			}
			catch
			{ }
		}

		/// <summary> 
		/// Clean up any resources being used.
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

		/// <summary>
		/// The ini file is looked for beside the application first, then under the InstallPath
		/// value of the application's registry key, then at a fixed C: path. A missing key makes
		/// key null, so GetValue throws and the catch picks the fixed path. If no file exists, the
		/// DatabaseConnectionParams defaults are returned unchanged.
		/// </summary>
		public static DatabaseConnectionParams getBaseParams()
		{
			DatabaseConnectionParams bp = new DatabaseConnectionParams();
			
			string f = "";
			f = DMIFileNameFunctions.AddToApplicationPath("PelmenoCSv2.ini");
			if (!System.IO.File.Exists(f))
			{
				try
				{
					Microsoft.Win32.RegistryKey key;
					key = Microsoft.Win32.Registry.CurrentUser.OpenSubKey("Software\\PelmenoCSv2", true);
					string s = (string)key.GetValue("InstallPath");
					f = s + "\\PelmenoCSv2.ini";
					if(!System.IO.File.Exists(f))
						f = @"C:\PelmenoCSv2\PelmenoCSv2.ini";
				}
				catch
				{
					f = @"C:\PelmenoCSv2\PelmenoCSv2.ini";
				}
			}
			if(System.IO.File.Exists(f))
			{
				IniFile cmpIni;
				try
				{
					cmpIni = new IniFile(f);
				}
				catch
				{
					// A failed read is retried once after one second; a second failure propagates
					// to the caller.
					System.Threading.Thread.Sleep(1000);
					cmpIni = new IniFile(f);
				}
				// "General" is tried first, then "general"; if neither section exists, the
				// defaults stay.
				string sectionGen = "General";
				if (!cmpIni.SectionExists(sectionGen))
					sectionGen = "general";
				
				if (cmpIni.SectionExists(sectionGen))
				{
					bp.dbConnect = cmpIni.GetValue(sectionGen, "DBConnect", "");
					
					try
					{
						// This runs after the dbConnect setter, so DBPort, or its "3050" fallback,
						// overrides a port parsed from DBConnect. A non-numeric value keeps the
						// previous port.
						bp.portNumber = int.Parse(cmpIni.GetValue(sectionGen, "DBPort", "3050"));
					}
					catch
					{ }
				 						
					// For example, BaseServer "srv" with BaseName "C:\db\x.gdb" gives
					// "srv:C:\db\x.gdb"; without a server, only the path is used. This assignment
					// re-parses a port from the new string.
					if (bp.dbConnect == "")
					{
						string server = cmpIni.GetValue(sectionGen, "BaseServer", "");
						string dataBaseName = cmpIni.GetValue(sectionGen, "BaseName", "");
						if(server != "")
							bp.dbConnect = server + ":" + dataBaseName;
						else
							bp.dbConnect = dataBaseName;
					}
					// Missing keys fall back to the values already in bp, which are the
					// constructor defaults.
					bp.pass = cmpIni.GetValue(sectionGen, "Password", bp.pass);
					bp.user = cmpIni.GetValue(sectionGen, "User_name", bp.user);
				}
			}
			return bp;		
		}

		public void Disconnect()
		{
			try
			{
				if (Connection != null && Connection.State != ConnectionState.Closed)
					Connection.Close();
			}
			catch
			{ }
		}

		private void CloseConnection()
		{
			Disconnect();
		}

		/// <summary>
		/// An existing FbConnection is kept and only its connection string replaced. The
		/// StateChange handler is therefore attached once per connection object, in
		/// CreateConnexionObject.
		/// </summary>
		public void SetConnection()
		{
			FbConnectionStringBuilder connectionStringBuilder = new FbConnectionStringBuilder();
			if (_baseParams.dbConnect == "")
				_baseParams.dbConnect = DatabaseConnectionParams.DefautBasePathName;
			connectionStringBuilder.Database = _baseParams.dbConnect;
			connectionStringBuilder.UserID = _baseParams.user;
			connectionStringBuilder.Password = _baseParams.pass;
			connectionStringBuilder.Port = _baseParams.portNumber;
			connectionStringBuilder.Dialect = 3;

			if (Connection == null)
				CreateConnexionObject();
			Connection.ConnectionString = connectionStringBuilder.ToString();
		}

		private void CreateConnexionObject()
		{
			Connection = new FbConnection();
			Connection.StateChange += new System.Data.StateChangeEventHandler(Connection_StateChange);
		}

		/// <summary>
		/// Leaves the connection open, but the next query run outside a transaction closes it
		/// again.
		/// </summary>
		public void Connect()
		{
			if (Connection.State != ConnectionState.Open)
				Connection.Open();
		}

		/// <summary>
		/// The old object is closed and dropped, and a new one is built from the same _baseParams,
		/// so the next query opens a fresh physical connection.
		/// </summary>
		public void ResetConnexion()
		{
			try
			{
				Disconnect();
			}
			catch
			{ }

			Connection = null;
			SetConnection();
		}

		/// <summary>
		/// remet la connexion à la base à zero si besoin
		/// </summary>
		/// <param name="e"></param>
		/// <returns>retourne vrai si on a remis à zero la base</returns>
		private bool ResetConnectionOnFbExceptionIfNeeded(FbException e)
		{
			// Returns true only when the flag is on and the error is a connection loss; the
			// callers shown rethrow whatever this returns.
			if (e == null)
				return false;

			if (_ResetOnFbException)
			{
				if (IsNoConnectionException(e))
				{
					displayError("-ResetConnexion : " + e.Message + " - stack : " + e.StackTrace);
					ResetConnexion();
					return true;
				}
			}

			return false;
		}

		private bool IsNoConnectionException(FbException e)
		{
			// Matches two Firebird error codes, or text found case-insensitively in the
			// exception's string form.
			return (e.ErrorCode == 335544726 || e.ErrorCode == 335544721 ||
					e.ToString().ToLower().Contains("error reading data") ||
                    e.ToString().ToLower().Contains("complete network request"));
		}

		public event EventHandler OnConnect;
		public event EventHandler OnDisconnect;

		public DataTable Select(string sql)
		{
			_lastSQL = sql;

			System.Data.DataTable dt  = null;

			// Only a Closed state triggers Open; an already open connection, as inside a
			// transaction, is used as is.
			if (Connection.State == ConnectionState.Closed)
				Connection.Open();

			try
			{
				FbDataAdapter da = new FbDataAdapter();
				if (Transaction != null)
					da.SelectCommand = new FbCommand(sql, Connection, Transaction);
				else
					da.SelectCommand = new FbCommand(sql, Connection);

				dt = new System.Data.DataTable();
				da.Fill(dt);
			}
			catch (FbException e)
			{
				// The connection is closed before any reset, and the bare throw keeps the original
				// stack trace.
				if(Transaction == null)
					CloseConnection();
				ResetConnectionOnFbExceptionIfNeeded(e);
				throw;
			}

			if(Transaction == null)
				CloseConnection();
			return dt;
		}

		/// <summary>
		/// Runs a query whose values are command parameters; inside a transaction it uses it,
		/// otherwise the connection is closed again, as Select(string) does.
		/// </summary>
		public DataTable Select(FbCommand cmd)
		{
			// The caller's command is attached to this connection and to the current transaction,
			// or null outside one. The finally block closes on every outcome, and no reset is
			// attempted here.
			_lastSQL = cmd.CommandText;
			if (Connection.State == ConnectionState.Closed)
				Connection.Open();
			try
			{
				cmd.Connection = Connection;
				cmd.Transaction = Transaction;
				DataTable dt = new DataTable();
				new FbDataAdapter(cmd).Fill(dt);
				return dt;
			}
			finally
			{
				if (Transaction == null)
					CloseConnection();
			}
		}

		public object SelectValue(string sql)
		{
			_lastSQL = sql;

			object result = null;

			if (Connection.State == ConnectionState.Closed)
				Connection.Open();

			try
			{
				FbCommand cmd;
				if (Transaction != null)
					cmd = new FbCommand(sql, Connection, Transaction);
				else
					cmd = new FbCommand(sql, Connection);

				// Only the first column of the first row is read; no row and a database NULL both
				// give null.
				FbDataReader dr = cmd.ExecuteReader();
				if (dr.Read())
					result = dr.GetValue(0);
				else
					result = null;
				if (result == DBNull.Value)
					result = null;
				dr.Close();
			}
			catch (FbException e)
			{
				if (Transaction == null)
					CloseConnection();
				ResetConnectionOnFbExceptionIfNeeded(e);
				throw;
			}
			if (Transaction == null)
				CloseConnection();
			return result;
		}

		/// <summary>
		/// Null becomes 0, so "no row", NULL and an actual 0 give the same result.
		/// </summary>
		public int SelectInt(string sql)
		{
			object o = SelectValue(sql);
			if (o == null)
				return 0;

			return Convert.ToInt32(o);
		}

		public Int64 SelectInt64(string sql)
		{
			object o = SelectValue(sql);
			if (o == null)
				return 0;

			return Convert.ToInt64(o);
		}

		public string SelectString(string sql)
		{
			object o = SelectValue(sql);
			if (o == null)
				return "";

			return o.ToString();
		}

		public float SelectFloat(string sql)
		{
			object o = SelectValue(sql);

			if (o == null)
				return 0;

			return Convert.ToSingle(o);
		}

		public float SelectFloat_TestErrorConvert(string sql)
		{
			object o = SelectValue(sql);

			if (o == null)
				return 0;

			// This is a direct unbox, so it works only when the value is a boxed float; a double
			// or decimal throws InvalidCastException, unlike SelectFloat, which converts.
			return (float)o;
		}

		public decimal SelectDecimal(string sql)
		{
			object o = SelectValue(sql);

			if (o == null)
				return 0;

			return Convert.ToDecimal(o);
		}
		/// <summary>
		/// retourne un id unique pour une nouvelle enregistrement dans la table
		/// il faut appeler la procedure gen_ID pour les tables avec compteurs
		/// sinon il faut trouver le id max de la table
		/// </summary>
		/// <param name="tableName"></param>
		/// <returns></returns>
		public Int64 getID(string tableName)
		{
			// The name is concatenated into SQL, so it is limited to letters, digits, '_' and '$'.
			if (!isValidTableName(tableName))
				throw new ArgumentException("Nom de table invalide", "tableName");

			try
			{
				// gen_ID(name,1) increments the generator named after the table. If that statement
				// fails for any reason, max(ID)+1 is used instead; on an empty table that is NULL,
				// which SelectInt64 turns into 0.
				return SelectInt64("select gen_ID(" + tableName + ",1) from rdb$database");
			}
			catch
			{
				return SelectInt64("select max(ID)+1 from " + tableName);
			}
		}

		private static bool isValidTableName(string tableName)
		{
			if (string.IsNullOrEmpty(tableName))
				return false;

			// char.IsLetterOrDigit also accepts non-ASCII letters and digits.
			foreach (char c in tableName)
				if (!char.IsLetterOrDigit(c) && c != '_' && c != '$')
					return false;

			return true;
		}

		public int Exec(string sql)
		{
			_lastSQL = sql;

			int lignesAffectees = 0;
			if (Connection.State == ConnectionState.Closed)
				Connection.Open();

			try
			{
				FbCommand cmd = null;
				if (Transaction != null)
				{
					cmd = new FbCommand(sql, Connection, Transaction);
				}
				else
					cmd = new FbCommand(sql, Connection);

				lignesAffectees = cmd.ExecuteNonQuery();
			}
			catch (FbException e)
			{
				if (Transaction == null)
					CloseConnection();
				ResetConnectionOnFbExceptionIfNeeded(e);
				throw;
			}

			if (Transaction == null)
				CloseConnection();

			return lignesAffectees;
		}

		public int Exec(FbCommand cmd)
		{
			_lastSQL = (cmd != null) ? cmd.CommandText : "";
			
			int lignesAffectees = 0;
			if (Connection.State == ConnectionState.Closed)
				Connection.Open();

			try
			{
				// A null command returns 0; the connection opened above is closed again, as below.
				if (cmd == null)
				{
					if (Transaction == null)
						CloseConnection();
					return 0;
				}

				// A connection or transaction already set on the caller's command is kept; only
				// missing ones are filled in.
				if (cmd.Connection == null)
					cmd.Connection = Connection;

				if (Transaction != null && cmd.Transaction == null)
					cmd.Transaction = Transaction;

				lignesAffectees = cmd.ExecuteNonQuery();
			}
			catch (FbException e)
			{
				if (Transaction == null)
					CloseConnection();
				ResetConnectionOnFbExceptionIfNeeded(e);
				throw;
			}

			if (Transaction == null)
				CloseConnection();

			return lignesAffectees;
		}

		/// <summary>
		/// statique perso
		/// </summary>
		public static DataConnectionOCS DataOCS = null;

		/// <summary>
		/// Prefixes "Erreur : " and does nothing when no OnMsg handler is attached.
		/// </summary>
		public void displayError(string msg)
		{
			if (OnMsg != null)
				OnMsg(this, new MsgEventArgs("Erreur : " + msg));
		}

		public void displayMsg(string msg)
		{
			if (OnMsg != null)
				OnMsg(this, new MsgEventArgs(msg));
		}

		public delegate void MsgEventHandler(object sender, MsgEventArgs me);
		public event MsgEventHandler OnMsg;

		public void StartTransaction()
		{
			// Starting a new transaction commits the pending one first, so nested calls do not
			// roll back. A failed commit reaches the caller; the transaction is let go, and the
			// caller's Rollback or Commit closes the connection, which ends it.
			if (Transaction != null)
			{
				try
				{
					Transaction.Commit();
				}
				catch
				{
					Transaction = null;
					throw;
				}
			}

			if (Connection.State == ConnectionState.Closed)
				Connection.Open();

			Transaction = Connection.BeginTransaction();
		}

		/// <summary>
		/// The connection is closed even when no transaction was pending. If Transaction.Commit
		/// throws, the field stays set and the connection open, so a later Rollback can still act
		/// on it.
		/// </summary>
		public void Commit()
		{
			if (Transaction != null)
			{
				Transaction.Commit();
				Transaction.Dispose();
				Transaction = null;
			}

			CloseConnection();
		}

		/// <summary>
		/// The error is written only when DMIConsole is active; otherwise it is silently dropped.
		/// </summary>
		public void Commit_NoException()
		{
			try
			{
				Commit();
			}
			catch (Exception e)
			{
				if (DMIConsole.Active)
					DMIConsole.WriteLine("Erreur Commit : " + e.Message);
			}
		}

		public void Rollback()
		{
			if (Transaction != null)
			{
				Transaction.Rollback();
				Transaction.Dispose();
				Transaction = null;
			}

			CloseConnection();
		}

		public void Rollback_NoException()
		{
			try
			{
				Rollback();
			}
			catch (Exception e)
			{
				if (DMIConsole.Active)
					DMIConsole.WriteLine("Erreur rollback : " + e.Message);
			}
		}

		#region Code généré par le Concepteur de composants
		/// <summary> 
		/// Méthode requise pour la prise en charge du concepteur - ne modifiez pas 
		/// le contenu de cette méthode avec l'éditeur de code.
		/// </summary>
		private void InitializeComponent()
		{
		}

		/// <summary>
		/// Handlers receive null event args. Because queries outside a transaction close the
		/// connection each time, these events fire around every such query.
		/// </summary>
		private void Connection_StateChange(object sender, System.Data.StateChangeEventArgs e)
		{
			if (e.CurrentState == ConnectionState.Closed)
			{
				if (OnDisconnect != null)
					OnDisconnect(this, null);
			}
			else if (e.CurrentState == ConnectionState.Open)
			{
				if (OnConnect != null)
					OnConnect(this, null);
			}
		}
		#endregion
	}
}
