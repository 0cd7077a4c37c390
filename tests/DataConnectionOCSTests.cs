/*
 * Tests DataConnectionOCS against a Firebird database: opening the connection, taking ids from a
 * generator, the select helpers and explicit transactions. The second test makes the database
 * refuse a commit through an on-commit trigger. It checks that the failed commit of a pending
 * transaction surfaces from the next StartTransaction. It also checks that after ResetConnexion
 * with a transaction pending, the next start throws once. The finally block rolls back and drops
 * the trigger and the exception through a fresh connection, so later tests of the shared database
 * collection can commit.
 */
using System;
using System.Data;
using FirebirdSql.Data.FirebirdClient;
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
            // Connect opens the underlying Firebird connection, which is exposed as Connection.
            Assert.Equal(ConnectionState.Open, db.Connection.State);

            // getID steps the generator, so two calls differ by one. gen_id with a step of 0 reads
            // the current value without changing it.
            long id = db.getID("PASSAGE");
            Assert.Equal(id + 1, db.getID("PASSAGE"));
            Assert.Equal(id + 1, db.SelectInt64("select gen_id(PASSAGE, 0) from rdb$database"));

            // Without StartTransaction, Exec returns the affected row count, 1, and the row stays:
            // it is part of the sum below.
            Assert.Equal(1, db.Exec("insert into DIVISION (ID, DESIGNATION) values (1, '6A')"));
            db.StartTransaction();
            db.Exec("insert into DIVISION (ID, DESIGNATION) values (2, '5B')");
            // Inside the transaction the uncommitted row is visible on the same connection, so
            // there are 2 rows.
            Assert.Equal(2, db.SelectInt("select count(*) from DIVISION"));
            db.Rollback();
            db.StartTransaction();
            db.Exec("insert into DIVISION (ID, DESIGNATION) values (3, '4C')");
            db.Commit();

            // Only ids 1 and 3 remain, because the rolled-back id 2 is gone, so the sum is 4.
            Assert.Equal(4, db.SelectInt64("select sum(ID) from DIVISION"));
            Assert.Equal("4C", db.SelectValue("select DESIGNATION from DIVISION where ID = 3"));
            Assert.Equal("6A", db.Select("select DESIGNATION from DIVISION order by ID").Rows[0][0]);
        }

        [Fact]
        public void AFailedCommitOfThePendingTransactionReachesTheNextStart()
        {
            DataConnectionOCS db = TestDatabase.Empty();
            // the database refuses the commit of a transaction that asks it
            db.Exec("create or alter exception E_COMMIT 'commit refused'");
            // rdb$get_context reads a variable of the current transaction. The trigger raises
            // E_COMMIT only in a transaction that set REFUSE to '1'.
            db.Exec("create or alter trigger T_COMMIT on transaction commit as begin if (rdb$get_context('USER_TRANSACTION', 'REFUSE') = '1') then exception E_COMMIT; end");
            try
            {
                db.StartTransaction();
                db.Exec("insert into DIVISION (ID, DESIGNATION) values (1, '6A')");
                // Marks the pending transaction so that its commit is refused.
                db.SelectValue("select rdb$set_context('USER_TRANSACTION', 'REFUSE', '1') from rdb$database");
                // Starting a new transaction while one is pending commits it first. The trigger's
                // refusal reaches the caller as an FbException, and the Rollback then ends the
                // refused transaction.
                Assert.Contains("commit refused", Assert.Throws<FbException>(() => db.StartTransaction()).Message);
                db.Rollback();

                // the connection was rebuilt (as after a lost link) while a transaction was pending
                db.StartTransaction();
                db.Exec("insert into DIVISION (ID, DESIGNATION) values (2, '5B')");
                // The connection is rebuilt while the insert of row 2 is still uncommitted.
                db.ResetConnexion();
                // The first start after the reset throws InvalidOperationException, and the next
                // one succeeds.
                Assert.Throws<InvalidOperationException>(() => db.StartTransaction());
                db.StartTransaction();
                db.Commit();
                // Neither insert was committed: the first was refused and rolled back, and the
                // second was lost with the reset. So DIVISION is empty.
                Assert.Equal(0, db.SelectInt("select count(*) from DIVISION"));
            }
            finally
            {
                // Ends any transaction left by a failing assertion without throwing. The drops
                // then run on a new connection.
                db.Rollback_NoException();
                TestDatabase.Exec(new DataConnectionOCS(), "drop trigger T_COMMIT", "drop exception E_COMMIT");
            }
        }
    }
}
