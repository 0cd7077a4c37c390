using System.Data;
using MIVENIX;
using Xunit;

namespace Tests
{
    [Collection("database")]
    public class DataConnectionOCSTests
    {
        [Fact]
        public void RunsQueriesTakesIdsFromTheGeneratorAndKeepsOnlyCommittedWork()
        {
            DataConnectionOCS db = TestDatabase.Empty();
            db.Connect();
            Assert.Equal(ConnectionState.Open, db.Connection.State);

            long id = db.getID("PASSAGE");
            Assert.Equal(id + 1, db.getID("PASSAGE"));
            Assert.Equal(id + 1, db.SelectInt64("select gen_id(PASSAGE, 0) from rdb$database"));

            Assert.Equal(1, db.Exec("insert into DIVISION (ID, DESIGNATION) values (1, '6A')"));
            db.StartTransaction();
            db.Exec("insert into DIVISION (ID, DESIGNATION) values (2, '5B')");
            Assert.Equal(2, db.SelectInt("select count(*) from DIVISION"));
            db.Rollback();
            db.StartTransaction();
            db.Exec("insert into DIVISION (ID, DESIGNATION) values (3, '4C')");
            db.Commit();

            Assert.Equal(4, db.SelectInt64("select sum(ID) from DIVISION"));
            Assert.Equal("4C", db.SelectValue("select DESIGNATION from DIVISION where ID = 3"));
            Assert.Equal("6A", db.Select("select DESIGNATION from DIVISION order by ID").Rows[0][0]);
        }
    }
}
