/*
 * Runs DBOperation from HelpClass against the MES database through the Mes helper, and against a
 * MySQL-protocol server. The StatusProcedures fixture creates two uniquely named procedures once
 * for the class and drops them when all tests are done. Each test makes its own serial numbers
 * with Mes.NewSerial and removes those modules in a finally block, so a failed assertion leaves no
 * rows behind. Results are checked through Status, which reads serial_status directly rather than
 * through the code under test.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using HelpClass;
using MySql.Data.MySqlClient;
using Xunit;

namespace UploadIV.Tests
{
    /// <summary>
    /// Two stored procedures of the MES database for these tests: SetStatus(serial, status) and
    /// Status(serial), which returns the module's serial_status. The stand-in runs a stored
    /// procedure as the PostgreSQL function of that name, so they are created as such.
    /// </summary>
    public class StatusProcedures : IDisposable
    {
        /// <summary>
        /// A GUID suffix in format N keeps the names unique, so concurrent runs cannot drop each
        /// other's procedures.
        /// </summary>
        public readonly string SetStatus = "t_set_status_" + Guid.NewGuid().ToString("N"), Status = "t_status_" + Guid.NewGuid().ToString("N");

        public StatusProcedures()
        {
            // SetStatus updates serial_status on the row whose serial_nbr matches, and Status
            // returns that column as a one-column table.
            Mes.Query("create function mes_main." + SetStatus + @"(serial varchar, status varchar) returns void language sql
as $$update mes_main.assembly_status set serial_status = status where serial_nbr = serial$$");
            Mes.Query("create function mes_main." + Status + @"(serial varchar) returns table(serial_status varchar) language sql
as $$select a.serial_status from mes_main.assembly_status a where a.serial_nbr = serial$$");
        }

        public void Dispose()
        {
            // Both drops go in one batch.
            Mes.Query("drop function mes_main." + SetStatus + "; drop function mes_main." + Status);
        }
    }

    public class DBOperationTests : IClassFixture<StatusProcedures>
    {
        /// <summary>
        /// Connection string for the MySql test at the end of the class.
        /// </summary>
        const string MariaDb = "server=127.0.0.1;port=3306;user id=uploadiv;password=uploadiv";
        readonly StatusProcedures procs;

        public DBOperationTests(StatusProcedures procs)
        {
            this.procs = procs;
        }

        /// <summary>
        /// The serial is written into the SQL text, and every row starts with status A and work
        /// order WO1.
        /// </summary>
        static string Insert(string serial) =>
            "insert into [mes_main].[dbo].[assembly_status](serial_nbr, serial_status, workorder) values('" + serial + "', 'A', 'WO1')";

        /// <summary>
        /// Scalar gives null when no row matches, which the rollback check relies on.
        /// </summary>
        static object Status(string serial) =>
            Mes.Scalar("select serial_status from mes_main.dbo.assembly_status where serial_nbr = @p0", serial);

        [Fact]
        public void CheckConnectionIsTrueForTheServerAndFalseForAClosedPort()
        {
            // Nothing listens on port 1, and the five-second connect timeout keeps the false
            // result quick.
            Assert.True(DBOperation.Check_DB_Connection(Mes.Auth));
            Assert.False(DBOperation.Check_DB_Connection("server=127.0.0.1,1;User id=mes;Password=x;database=mes_auth;Connect Timeout=5"));
        }

        [Fact]
        public void ExecuteNonQueryRunsSqlAndStoredProcedure()
        {
            string serial = Mes.NewSerial("DBT");
            try
            {
                DBOperation.ExecuteNonQuery(Mes.Auth, Insert(serial));
                Assert.Equal("A", Status(serial));
                // Called with a parameter dictionary, the name runs as a stored procedure. One key
                // has the @ prefix and one does not, and the status change to H shows both bound.
                DBOperation.ExecuteNonQuery(Mes.Auth, "mes_main.dbo." + procs.SetStatus, new Dictionary<string, object> { { "@serial", serial }, { "status", "H" } });
                Assert.Equal("H", Status(serial));
            }
            finally
            {
                Mes.DeleteModules(serial);
            }
        }

        [Fact]
        public void TransactionCommitsAllStatementsOrRollsAllBackAndRethrows()
        {
            string a = Mes.NewSerial("DBT"), b = Mes.NewSerial("DBT"), c = Mes.NewSerial("DBT");
            try
            {
                // Both inserts go as one batch separated by semicolons.
                DBOperation.ExecuteNonQueryWithTransaction(Mes.Auth, Insert(a) + ";\n" + Insert(b));
                Assert.Equal("A", Status(a));
                Assert.Equal("A", Status(b));
                // The second insert fails on the existing module a, after c was inserted.
                Assert.Throws<SqlException>(() => DBOperation.ExecuteNonQueryWithTransaction(Mes.Auth, Insert(c) + ";\n" + Insert(a)));
                // c is missing after the failure, so its insert was rolled back with the failing
                // one, and the SqlException reached the caller.
                Assert.Null(Status(c));
            }
            finally
            {
                // c is deleted too, so a rollback that did not happen leaves no row.
                Mes.DeleteModules(a, b, c);
            }
        }

        [Fact]
        public void ExecuteReaderOfTReadsRowsOfSqlAndOfStoredProcedure()
        {
            string serial = Mes.NewSerial("DBT");
            try
            {
                Mes.Query("insert into mes_main.dbo.assembly_status(serial_nbr, serial_status) values(@p0, 'Q')", serial);
                // Each row is mapped through the delegate, and ToArray enumerates the result.
                var bySql = DBOperation.ExecuteReader(Mes.Auth, "select serial_status from mes_main.dbo.assembly_status where serial_nbr = '" + serial + "'", r => r.GetString(0));
                Assert.Equal(new[] { "Q" }, bySql.ToArray());
                // The column is looked up by its name, serial_status, in the procedure's result.
                var byProcedure = DBOperation.ExecuteReader(Mes.Auth, "mes_main.dbo." + procs.Status, new Dictionary<string, object> { { "serial", serial } }, r => r.GetString(r.GetOrdinal("serial_status")));
                Assert.Equal(new[] { "Q" }, byProcedure.ToArray());
            }
            finally
            {
                Mes.DeleteModules(serial);
            }
        }

        [Fact]
        public void ExecuteReaderOverSqlConnectionGivesTableOrNullWhenNoRow()
        {
            string serial = Mes.NewSerial("DBT");
            string sql = "select serial_nbr, workorder from mes_main.dbo.assembly_status where serial_nbr = '" + serial + "'";
            try
            {
                // Before the insert no row matches, and the method returns null, not an empty
                // table.
                Assert.Null(DBOperation.ExecuteReader(new SqlConnection(Mes.Auth), sql));
                Mes.Query("insert into mes_main.dbo.assembly_status(serial_nbr, workorder) values(@p0, 'WO7')", serial);
                var dt = DBOperation.ExecuteReader(new SqlConnection(Mes.Auth), sql);
                // The single row holds exactly the two selected columns, in order.
                Assert.Equal(new object[] { serial, "WO7" }, Assert.Single(dt.Rows.Cast<System.Data.DataRow>()).ItemArray);
            }
            finally
            {
                Mes.DeleteModules(serial);
            }
        }

        [Fact]
        public void ExecuteReaderOverMySqlConnectionGivesTableOrNullWhenNoRow()
        {
            var dt = DBOperation.ExecuteReader(new MySqlConnection(MariaDb), "select 'IV' as process_code");
            Assert.Equal(new object[] { "IV" }, Assert.Single(dt.Rows.Cast<System.Data.DataRow>()).ItemArray);
            // Over a MySqlConnection the same rule holds: a query with no rows returns null. Here
            // dual serves as the table for a select that has no real table.
            Assert.Null(DBOperation.ExecuteReader(new MySqlConnection(MariaDb), "select 'IV' as process_code from dual where 1 = 0"));
        }
    }
}
