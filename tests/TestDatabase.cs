using System.Data;
using FirebirdSql.Data.FirebirdClient;
using MIVENIX;
using Xunit;

namespace Tests
{
    /// <summary>The tests that use the database run one after the other.</summary>
    [CollectionDefinition("database", DisableParallelization = true)]
    public class DatabaseCollection
    {
    }

    /// <summary>
    /// The test database that db/create.sh makes, reached as the programs reach it, through
    /// PelmenoCSv2.ini beside the tests.
    /// </summary>
    public static class TestDatabase
    {
        /// <summary>A connection to the main database after every table was emptied, then the statements run.</summary>
        public static DataConnectionOCS Empty(params string[] sql)
        {
            // A program that a test started in this process may still have been running a check when it
            // stopped and closed its connection: no pooled connection goes on to the next test.
            FbConnection.ClearAllPools();
            DataConnectionOCS db = new DataConnectionOCS();
            foreach (DataRow table in db.Select("select rdb$relation_name from rdb$relations where rdb$system_flag = 0 and rdb$view_blr is null").Rows)
                db.Exec("delete from " + table[0].ToString().Trim());
            Exec(db, sql);
            return db;
        }

        public static void Exec(DataConnectionOCS db, params string[] sql)
        {
            foreach (string s in sql)
                db.Exec(s);
        }
    }
}
