// Stand-in for Devart dotConnect for MySQL, handing on to MySqlConnector.
using System;
using System.Data;
using System.Data.Common;

namespace Devart.Data.MySql
{
    /// <summary>
    /// Connection taking dotConnect's connection string keys; it translates them and the SSL files
    /// into MySqlConnector's settings and hands every call on to a MySqlConnector connection.
    /// </summary>
    public class MySqlConnection : DbConnection
    {
        private readonly MySqlConnector.MySqlConnection _inner = new MySqlConnector.MySqlConnection();

        private string _connectionString;

        public MySqlConnection(string connectionString)
        {
            SslOptions = new MySqlSslOptions();
            ConnectionString = connectionString;
        }

        /// <summary>
        /// Certificate files, read when the connection opens.
        /// </summary>
        public MySqlSslOptions SslOptions { get; }

        internal MySqlConnector.MySqlConnection Inner => _inner;

        public override string ConnectionString
        {
            get => _connectionString;
            set
            {
                _connectionString = value;
                _inner.ConnectionString = Translate();
            }
        }

        public override string Database => _inner.Database;

        public override string DataSource => _inner.DataSource;

        public override string ServerVersion => _inner.ServerVersion;

        public override ConnectionState State => _inner.State;

        public override int ConnectionTimeout => _inner.ConnectionTimeout;

        /// <summary>
        /// dotConnect keys go over as they are where MySqlConnector knows them (Server, Database,
        /// Port, UID, Password, CharSet, Pooling, Connection Timeout); "protocol=SSL" becomes an SSL
        /// mode. dotConnect's behaviour that MySqlConnector leaves off by default is switched on:
        /// no SSL unless asked, user variables in SQL, no check of Command.Transaction, and GUID
        /// columns read as the strings they hold.
        /// </summary>
        private string Translate()
        {
            var source = new DbConnectionStringBuilder { ConnectionString = _connectionString ?? string.Empty };
            var target = new MySqlConnector.MySqlConnectionStringBuilder
            {
                SslMode = MySqlConnector.MySqlSslMode.None,
                AllowUserVariables = true,
                IgnoreCommandTransaction = true,
                GuidFormat = MySqlConnector.MySqlGuidFormat.None,
            };
            foreach (string key in source.Keys)
            {
                var value = Convert.ToString(source[key]);
                if (string.Equals(key, "protocol", StringComparison.OrdinalIgnoreCase))
                {
                    if (string.Equals(value, "SSL", StringComparison.OrdinalIgnoreCase))
                    {
                        target.SslMode = MySqlConnector.MySqlSslMode.Required;
                    }
                }
                else
                {
                    target[key] = value;
                }
            }
            if (target.SslMode != MySqlConnector.MySqlSslMode.None)
            {
                if (!string.IsNullOrEmpty(SslOptions.CACert))
                {
                    target.SslCa = SslOptions.CACert;
                    target.SslMode = MySqlConnector.MySqlSslMode.VerifyCA;
                }
                if (!string.IsNullOrEmpty(SslOptions.Cert))
                {
                    target.SslCert = SslOptions.Cert;
                }
                if (!string.IsNullOrEmpty(SslOptions.Key))
                {
                    target.SslKey = SslOptions.Key;
                }
            }
            return target.ConnectionString;
        }

        public override void Open()
        {
            // SslOptions may have been set after the connection string.
            _inner.ConnectionString = Translate();
            MySqlException.Translate(() => _inner.Open());
        }

        public override void Close()
        {
            _inner.Close();
        }

        /// <summary>
        /// Throws when the server does not answer.
        /// </summary>
        public void Ping()
        {
            if (!_inner.Ping())
            {
                throw new InvalidOperationException("The MySQL server did not answer the ping.");
            }
        }

        public override void ChangeDatabase(string databaseName)
        {
            MySqlException.Translate(() => _inner.ChangeDatabase(databaseName));
        }

        protected override DbTransaction BeginDbTransaction(IsolationLevel isolationLevel)
        {
            return new MySqlTransaction(this, MySqlException.Translate(() => _inner.BeginTransaction(isolationLevel)));
        }

        protected override DbCommand CreateDbCommand()
        {
            return new MySqlCommand(null, this);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                _inner.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
