using System;
using RecogSys.RdrAccess;

namespace HandKeyControl
{
    /// <summary>Reading of the reader's status.</summary>
    public static class RSI_STATUS_DMI
    {
        /// <summary>True when the reader answered with an empty status, as its first answer may be.</summary>
        public static bool IsNullStatus(RSI_STATUS status)
        {
            return status == null || status.length == 0;
        }
    }

    /// <summary>Reading of a datalog entry.</summary>
    public static class RSI_DATALOG_DMI
    {
        /// <summary>The time of the entry; the reader counts the years from 2000.</summary>
        public static DateTime ToDateTime(RSI_DATALOG datalog)
        {
            RSI_TIME_DATE t = datalog.pTimestamp;
            return new DateTime(2000 + t.year, t.month, t.day, t.hour, t.minute, t.second);
        }

        /// <summary>The time of the entry for the log, e.g. "13/12 11:45:02".</summary>
        public static string ToString(RSI_DATALOG datalog)
        {
            return ToDateTime(datalog).ToString("dd/MM HH:mm:ss");
        }
    }
}
