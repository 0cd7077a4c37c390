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
    }
}
