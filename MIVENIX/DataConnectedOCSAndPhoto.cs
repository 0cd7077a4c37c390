/*
 * Extends the forwarding base with access to the secondary photo connection. That connection is
 * only available when the held connection is a DataConnectionOCSAndPhoto; with a plain
 * DataConnectionOCS, photo access returns null.
 */
namespace MIVENIX
{
	public class DataConnectedOCSAndPhoto : DataConnectedOCS
	{
		protected DataConnectedOCSAndPhoto(DataConnectionOCSAndPhoto v_dataConnection) :
			base(v_dataConnection)
		{
		}

		protected DataConnectedOCSAndPhoto(DataConnectionOCS v_dataConnection) :
			base(v_dataConnection)
		{
		}

		protected DataConnectionOCS getDataConnectionPhoto()
		{
			if (_dataConnection == null)
				return null;

			// The exact-type comparison means a subclass of DataConnectionOCSAndPhoto also yields
			// null here.
			if (_dataConnection.GetType() == typeof(DataConnectionOCSAndPhoto))
				return ((DataConnectionOCSAndPhoto)_dataConnection).getDataConnectionPhoto();

			return null;
		}

		protected new DataConnectionOCS getDataConnection()
		{
			return _dataConnection;
		}

		/// <summary>
		/// The cast throws InvalidCastException when this object was built with a plain
		/// DataConnectionOCS.
		/// </summary>
		protected DataConnectionOCSAndPhoto getDataConnectionAndPhoto()
		{
			return (DataConnectionOCSAndPhoto)_dataConnection;
		}
	}
}
