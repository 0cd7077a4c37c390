// Replacement for the DMI utility library (not part of the sources): Firebird SQL literals.
using System;
using System.Globalization;

namespace DMI
{
    public static class DMIFirebird
    {
        /// <summary>Quoted text, with the quotes inside doubled.</summary>
        public static string quotedStr(string s)
        {
            return "'" + s.Replace("'", "''") + "'";
        }

        /// <summary>Quoted text, or null.</summary>
        public static string ToSQLString(string s)
        {
            return s == null ? "null" : quotedStr(s);
        }

        /// <summary>The date as a DATE literal.</summary>
        public static string ToSQLJour(this DateTime date)
        {
            return "'" + date.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture) + "'";
        }

        /// <summary>The time of day as a TIME literal, to compare with cast(x as time).</summary>
        public static string ToSQLHeureSeule(DateTime date)
        {
            return "'" + date.ToString("HH:mm:ss", CultureInfo.InvariantCulture) + "'";
        }

        /// <summary>A query whose count is above 0 when the table has the field.</summary>
        public static string fieldExistsInTable_sql(string table, string field)
        {
            return "select count(*) from rdb$relation_fields where upper(rdb$relation_name) = " + quotedStr(table.ToUpper())
                + " and upper(rdb$field_name) = " + quotedStr(field.ToUpper());
        }

        /// <summary>The reference day of the times of day stored as timestamps (30/12/1899).</summary>
        public static readonly DateTime dateO = new DateTime(1899, 12, 30);

        /// <summary>The date and time as a TIMESTAMP literal.</summary>
        public static string ToSQLJourHeure(DateTime date)
        {
            return "'" + date.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture) + "'";
        }

        /// <summary>The time of day as a TIMESTAMP literal on the reference day, as the hours are stored.</summary>
        public static string ToSQLHeure(DateTime date)
        {
            return ToSQLJourHeure(dateO.Add(date.TimeOfDay));
        }

        /// <summary>The time of day to the minute, to compare with cast(x as time).</summary>
        public static string ToSQLHeureShort(DateTime date)
        {
            return "'" + date.ToString("HH:mm", CultureInfo.InvariantCulture) + "'";
        }

        /// <summary>The time of day as a TIME expression, for time arithmetic.</summary>
        public static string ToSQLHeureCast(DateTime date)
        {
            return "cast(" + ToSQLHeureSeule(date) + " as time)";
        }

        /// <summary>"null" for 0, else the number.</summary>
        public static string NullIfZero(long value)
        {
            return value == 0 ? "null" : value.ToString(CultureInfo.InvariantCulture);
        }

        public static string ToSqlDecimal(decimal value)
        {
            return value.ToString(CultureInfo.InvariantCulture);
        }

        public static string ToSqlFloat(double value)
        {
            return value.ToString("R", CultureInfo.InvariantCulture);
        }
    }
}
