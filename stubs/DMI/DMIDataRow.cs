// Replacement for the DMI utility library (not part of the sources): DataRow reads that accept nulls.
using System;
using System.Data;

namespace DMI
{
    public static class DMIDataRow
    {
        /// <summary>"" for a null.</summary>
        public static string getString(DataRow row, string column)
        {
            return row[column] == DBNull.Value ? string.Empty : Convert.ToString(row[column]);
        }

        /// <summary>0 when the column is missing or null.</summary>
        public static int getInt_CheckExists(DataRow row, string column)
        {
            if (!row.Table.Columns.Contains(column) || row[column] == DBNull.Value)
                return 0;
            return Convert.ToInt32(row[column]);
        }

        /// <summary>0 for a null.</summary>
        public static int getInt(DataRow row, string column)
        {
            return row[column] == DBNull.Value ? 0 : Convert.ToInt32(row[column]);
        }

        /// <summary>The zero date for a null.</summary>
        public static DateTime getDateTime(DataRow row, string column)
        {
            return row[column] == DBNull.Value ? new DateTime(0) : Convert.ToDateTime(row[column]);
        }
    }
}
