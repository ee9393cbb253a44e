/*
 * Runs SQLiteDatabase against a new database file in a unique temporary folder, together with a
 * procedures XML that defines one named statement. One test runs a plain command and the named
 * statement through the queued-command calls. The other makes the first attempt fail and checks
 * that the command runs again and that ConnectionDropped is raised once.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using SqliteApi.Adapter;
using DatabaseApi.EventArgs;
using Xunit;

namespace CyraRex.Tests
{
    public class SqliteDatabaseTests : IDisposable
    {
        private readonly string _folder = Path.Combine(Path.GetTempPath(), "cyrarex-sqlite-" + Guid.NewGuid().ToString("N"));
        private readonly SQLiteDatabase _database;

        public SqliteDatabaseTests()
        {
            Directory.CreateDirectory(_folder);
            var procedures = Path.Combine(_folder, "procedures.xml");
            // The procedures file maps the name CountArticles to an SQL statement and its typed
            // parameter; &gt; is the XML escape for the > comparison.
            File.WriteAllText(procedures,
                "<ProcedureCollection><Procedures>" +
                "<Procedure name=\"CountArticles\"><Statement>SELECT COUNT(*) FROM article WHERE price &gt; @minimum</Statement>" +
                "<Parameters><Parameter name=\"minimum\" datatype=\"decimal\" /></Parameters></Procedure>" +
                "</Procedures></ProcedureCollection>");
            _database = new SQLiteDatabase(Path.Combine(_folder, "local.db"), procedures);
        }

        public void Dispose()
        {
            // Clears the pooled SQLite connections so that none keeps the database file open after
            // the test.
            System.Data.SQLite.SQLiteConnection.ClearAllPools();
        }

        [Fact]
        public void CommandAndNamedStatementRunOnSqliteFile()
        {
            _database.QueueDbCommand("CREATE TABLE article (name TEXT, price REAL); INSERT INTO article VALUES ('tent', 120.5), ('chair', 4.0);",
                command => command.ExecuteNonQuery());

            long count = 0;
            _database.QueueDbStoredProcCommand("CountArticles", command =>
            {
                // With a minimum of 10 only the tent at 120.5 qualifies, so the count is 1; SQLite
                // returns COUNT(*) as a 64-bit integer, hence the cast to long.
                command.Parameters.Add(_database.CreateParameter("@minimum", 10));
                count = (long)command.ExecuteScalar();
            });

            Assert.Equal(1, count);
            Assert.True(File.Exists(Path.Combine(_folder, "local.db")));
        }

        [Fact]
        public void FailingCommandIsRetriedAndConnectionDroppedIsRaised()
        {
            var dropped = new List<ConnectionDroppedEventArgs>();
            _database.ConnectionDropped += (sender, e) => dropped.Add(e);

            var attempts = 0;
            object result = null;
            _database.QueueDbCommand("SELECT 42", command =>
            {
                attempts++;
                if (attempts == 1)
                {
                    // Closing the connection on the first attempt makes ExecuteScalar throw
                    // InvalidOperationException, which the database reports as a dropped
                    // connection before it runs the callback again.
                    command.Connection.Close();
                }
                result = command.ExecuteScalar();
            });

            // The callback ran twice: the first time it failed, the second time it returned 42.
            Assert.Equal(2, attempts);
            Assert.Equal(42L, result);
            var drop = Assert.Single(dropped);
            Assert.Equal("SELECT 42", drop.CommandText);
            Assert.IsAssignableFrom<InvalidOperationException>(drop.Exception);
        }
    }
}
