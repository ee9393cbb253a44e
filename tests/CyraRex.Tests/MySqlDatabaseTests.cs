using System;
using System.Data;
using System.IO;
using Devart.Data.MySql;
using DevartMySqlApi.Adapter;
using Xunit;

namespace CyraRex.Tests
{
    // The named statements' library is one per process (MySQLDatabase._procLibraryCache); this class swaps it
    // for its own, so it runs in turn with the data warehouse tests, which use the program's library.
    [Collection(DataWarehouseCollection.Name)]
    public class MySqlDatabaseTests
    {
        private static string Env(string name, string fallback) => Environment.GetEnvironmentVariable(name) ?? fallback;

        private static MySQLDatabase NewDatabase(string password, string procedurePath = null) => new MySQLDatabase(
            Env("CYRAREX_DB_HOST", "127.0.0.1"), Env("CYRAREX_DB_PORT", "3306"), Env("CYRAREX_DB_NAME", "cyrarex_test"),
            Env("CYRAREX_DB_USER", "cyrarex"), password, procedurePath, false);

        private static string Password => Env("CYRAREX_DB_PASSWORD", "cyrarex");

        [Fact]
        public void ConnectPingAndUnlockedCommand()
        {
            var database = NewDatabase(Password);
            database.Connection = (MySqlConnection)database.CreateConnection();
            database.Connect();
            Assert.True(database.Connected);
            Assert.True(database.Ping());
            database.Disconnect();
            Assert.False(database.Ping());

            using (var command = database.CreateCommand())
            {
                command.CommandText = "SELECT 1";
                Assert.Equal(1L, Convert.ToInt64(command.ExecuteScalar()));
                command.Connection.Close();
            }
        }

        [Fact]
        public void CommandAndNamedStatementRunOnMariaDb()
        {
            var table = "article_" + Guid.NewGuid().ToString("N");
            var procedures = Path.Combine(Path.GetTempPath(), table + ".xml");
            File.WriteAllText(procedures,
                "<ProcedureCollection><Procedures>" +
                $"<Procedure name=\"CountArticles\"><Statement>SELECT COUNT(*) FROM {table} WHERE price &gt; @minimum</Statement>" +
                "<Parameters><Parameter name=\"minimum\" datatype=\"decimal\" /></Parameters></Procedure>" +
                "</Procedures></ProcedureCollection>");
            var programLibrary = MySQLDatabase._procLibraryCache;
            MySQLDatabase._procLibraryCache = null;
            var database = NewDatabase(Password, procedures);
            try
            {
                database.QueueDbCommand($"CREATE TABLE {table} (name VARCHAR(20), price DECIMAL(8,2)); INSERT INTO {table} VALUES ('tent', 120.5), ('chair', 4.0);",
                    command => command.ExecuteNonQuery());

                long count = 0;
                database.QueueDbStoredProcCommand("CountArticles", command =>
                {
                    command.Parameters.Add(database.CreateParameter("@minimum", 10));
                    count = Convert.ToInt64(command.ExecuteScalar());
                });

                Assert.Equal(1, count);
            }
            finally
            {
                database.QueueDbCommand($"DROP TABLE IF EXISTS {table}", command => command.ExecuteNonQuery());
                File.Delete(procedures);
                MySQLDatabase._procLibraryCache = programLibrary;
            }
        }

        [Fact]
        public void RefusedLoginReachesCallerAsMySqlExceptionWithCodeAndState()
        {
            var database = NewDatabase("wrong-" + Password);

            var exception = Assert.Throws<MySqlException>(() => database.QueueDbCommand("SELECT 1", command => command.ExecuteScalar()));

            Assert.Equal(1045, exception.Code);
            Assert.Equal("28000", exception.SqlState);
        }
    }
}
