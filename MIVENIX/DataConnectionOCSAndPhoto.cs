/*
 * A main connection that also owns a second connection to photos.gdb, in the same directory as the
 * main database, with the same user, password and port. The photo connection is created and
 * connected on the first call to getDataConnectionPhoto. If that connect fails, the photo
 * connection stays null, and the flag prevents any later retry.
 */
using System.Windows.Forms;
using DMI;
using MIVENIX;
using FirebirdSql.Data.FirebirdClient;

namespace MIVENIX
{
	public class DataConnectionOCSAndPhoto : DataConnectionOCS
	{
		private DataConnectionOCS _dataConnectionPhoto;

		public DataConnectionOCS getDataConnectionPhoto()
		{
			if (!_tryConnectdataConnectionPhotoDone)
				tryConnectDataConnectionPhoto();
			return _dataConnectionPhoto;
		}

		/// <summary>
		/// Unlike the instance path, this copies only the database location, so user, password and
		/// port are the DatabaseConnectionParams defaults.
		/// </summary>
		public static DataConnectionOCS GetDataConnectionPhoto(DatabaseConnectionParams _mainBaseParams)
		{
			DatabaseConnectionParams p = new DatabaseConnectionParams();
			p.dbConnect = DMIFileNameFunctions.ReplaceFileName(_mainBaseParams.dbConnect, "photos.gdb");
			return new DataConnectionOCS(p);
		}

		private DataConnectionOCS createDataConnectionPhoto()
		{
			if (_dataConnectionPhoto == null)
			{
				DatabaseConnectionParams dcp = new DatabaseConnectionParams();
				dcp.portNumber = DBPort;
				dcp.pass = _baseParams.pass;
				dcp.user = _baseParams.user;
				dcp.dbConnect = DMIFileNameFunctions.ReplaceFileName(_baseParams.dbConnect, "photos.gdb");

				_dataConnectionPhoto = new DataConnectionOCS(dcp);
			}
			return _dataConnectionPhoto;
		}

		protected bool _tryConnectdataConnectionPhotoDone = false;

		private void tryConnectDataConnectionPhoto()
		{
			_tryConnectdataConnectionPhotoDone = true;
			if (_dataConnectionPhoto == null)
				_dataConnectionPhoto = createDataConnectionPhoto();
			
			try
			{
				// Connect leaves the photo connection open.
				_dataConnectionPhoto.Connect();
			}
			catch
			{
				_dataConnectionPhoto = null;
			}
		}
	}
}
