/*
 * Connects to a MySQL server named by the CYRAREX_DB_* environment variables, or local defaults
 * when they are unset, using the configured password with "wrong-" put in front. It checks that
 * the refused login comes out of QueueDbCommand as a MySqlException.
 */
using System;
using Devart.Data.MySql;
using DevartMySqlApi.Adapter;
using Xunit;

namespace CyraRex.Tests
{
    public class MySqlDatabaseTests
    {
        private static string Env(string name, string fallback) => Environment.GetEnvironmentVariable(name) ?? fallback;

        [Fact]
        public void RefusedLoginReachesCallerAsMySqlExceptionWithCodeAndState()
        {
            var database = new MySQLDatabase(Env("CYRAREX_DB_HOST", "127.0.0.1"), Env("CYRAREX_DB_PORT", "3306"), Env("CYRAREX_DB_NAME", "cyrarex_test"),
                Env("CYRAREX_DB_USER", "cyrarex"), "wrong-" + Env("CYRAREX_DB_PASSWORD", "cyrarex"), null, false);

            var exception = Assert.Throws<MySqlException>(() => database.QueueDbCommand("SELECT 1", command => command.ExecuteScalar()));

            // The error code and SQLSTATE that a refused login carries.
            Assert.Equal(1045, exception.Code);
            Assert.Equal("28000", exception.SqlState);
        }
    }
}
