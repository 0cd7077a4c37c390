/*
 * Base for data classes that hold a DataConnectionOCS given at construction and forward each
 * DMISQLInterface call to it. Subclasses can run SQL without managing the connection themselves.
 * Opening, closing and transactions stay with the shared connection object, so several such
 * objects built on one connection share its pending transaction.
 */
using System;
using System.Data;
using DMI;
using FirebirdSql.Data.FirebirdClient;

namespace MIVENIX
{
	/// <summary>
	/// classe abstraite permettant de récupérer la connexion pour l'accès à la base mère
	/// </summary>
	public class DataConnectedOCS : DMISQLInterface
	{
		protected DataConnectionOCS _dataConnection;

		protected DataConnectedOCS(DataConnectionOCS v_dataConnection)
		{
			_dataConnection = v_dataConnection;
		}

		/// <summary>
		/// Every forwarding method goes through here; a null connection makes each of them throw
		/// NullReferenceException.
		/// </summary>
		protected DataConnectionOCS getDataConnection()
		{
			return _dataConnection;
		}

		public int Exec(string sql)
		{
			return getDataConnection().Exec(sql);
		}

		public DataTable Select(string sql)
		{
			return getDataConnection().Select(sql);
		}

		public int SelectInt(string sql)
		{
			return getDataConnection().SelectInt(sql);
		}

		public Int64 SelectInt64(string sql)
		{
			return getDataConnection().SelectInt64(sql);
		}


		public object SelectValue(string sql)
		{
			return getDataConnection().SelectValue(sql);
		}

		public string SelectString(string sql)
		{
			return getDataConnection().SelectString(sql);
		}

		public Int64 getID(string tableName)
		{
			return getDataConnection().getID(tableName);
		}
	}
}
