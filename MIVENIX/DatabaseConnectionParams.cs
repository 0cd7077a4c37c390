/*
 * Holds Firebird connection settings, defaulting to a local database, port 3050 and a built-in
 * account. Setting dbConnect also extracts a port written in a host/port:path form.
 */
using System;
using DMI;

namespace MIVENIX
{
	public class DatabaseConnectionParams
	{
		private const int _DBPortDefaut = 3050;
		private const string _userDefaut = "client";
		private const string _passDefaut = "<db-password>";
		public const string DefautBasePathName = @"127.0.0.1:C:\PelmenoCSv2\database\data.gdb";

		private string _dbConnect;
		public string dbConnect
		{
			get { return _dbConnect; }
			set
			{
				_dbConnect = value;
				setDBPortFromDBConnect(value);
			}
		}

		/// <summary>
		/// Reads _dbConnect rather than val. With "srv/3051:C:\d.gdb", the characters after the
		/// first '/' up to ':' give "3051", so portNumber becomes 3051. With no '/' after index 0,
		/// or a non-numeric port, portNumber is left unchanged.
		/// </summary>
		public void setDBPortFromDBConnect(string val)
		{
			if (_dbConnect.IndexOf('/') > 0)
			{
				string strPort = "";
				for (int i = _dbConnect.IndexOf("/") + 1; i < _dbConnect.Length; i++)
				{
					if (_dbConnect[i] == ':')
						break;
					strPort += _dbConnect[i];
				}

				if (strPort != "")
				{
					try
					{
						portNumber = int.Parse(strPort);
					}
					catch
					{ }
				}
			}
		}

		public int portNumber;
		public string user;
		public string pass;

		public DatabaseConnectionParams()
		{
			// dbConnect is assigned before the default port, so the constructor always ends with
			// 3050, whatever the default path holds.
			dbConnect = DefautBasePathName;
			portNumber = _DBPortDefaut;
			pass = _passDefaut;
			user = _userDefaut;
		}
	}
}
