// Stand-in for Devart dotConnect for MySQL, handing on to MySqlConnector.
using System;
using System.Data;
using System.Data.Common;
using System.Text.RegularExpressions;

namespace Devart.Data.MySql
{
    /// <summary>
    /// Command handing on to a MySqlConnector command; its parameters go over when it runs.
    /// </summary>
    public class MySqlCommand : DbCommand
    {
        private readonly MySqlConnector.MySqlCommand _inner = new MySqlConnector.MySqlCommand();

        private readonly MySqlParameterCollection _parameters = new MySqlParameterCollection();

        private MySqlConnection _connection;

        private string _commandText;

        public MySqlCommand(string commandText, MySqlConnection connection)
        {
            CommandText = commandText;
            Connection = connection;
        }

        public override string CommandText
        {
            get => _commandText;
            set => _commandText = value;
        }

        public override int CommandTimeout
        {
            get => _inner.CommandTimeout;
            set => _inner.CommandTimeout = value;
        }

        public override CommandType CommandType
        {
            get => _inner.CommandType;
            set => _inner.CommandType = value;
        }

        public override bool DesignTimeVisible
        {
            get => _inner.DesignTimeVisible;
            set => _inner.DesignTimeVisible = value;
        }

        public override UpdateRowSource UpdatedRowSource
        {
            get => _inner.UpdatedRowSource;
            set => _inner.UpdatedRowSource = value;
        }

        protected override DbConnection DbConnection
        {
            get => _connection;
            set
            {
                _connection = (MySqlConnection)value;
                _inner.Connection = _connection?.Inner;
            }
        }

        protected override DbParameterCollection DbParameterCollection => _parameters;

        private MySqlTransaction _transaction;

        /// <summary>
        /// Transactions come from MySqlConnection.BeginTransaction; the command runs in the MySqlConnector one inside.
        /// </summary>
        protected override DbTransaction DbTransaction
        {
            get => _transaction;
            set
            {
                _transaction = (MySqlTransaction)value;
                _inner.Transaction = _transaction?.Inner;
            }
        }

        public override void Cancel()
        {
            _inner.Cancel();
        }

        public override void Prepare()
        {
            Run(() =>
            {
                _inner.Prepare();
                return 0;
            });
        }

        protected override DbParameter CreateDbParameter()
        {
            return new MySqlParameter(null, null);
        }

        public override int ExecuteNonQuery()
        {
            return Run(_inner.ExecuteNonQuery);
        }

        public override object ExecuteScalar()
        {
            return Run(_inner.ExecuteScalar);
        }

        protected override DbDataReader ExecuteDbDataReader(CommandBehavior behavior)
        {
            return new MySqlDataReader(Run(() => _inner.ExecuteReader(behavior)));
        }

        private T Run<T>(Func<T> call)
        {
            _inner.Parameters.Clear();
            var commandText = _commandText;
            var names = new System.Collections.Generic.HashSet<string>(StringComparer.Ordinal);
            foreach (MySqlParameter parameter in _parameters)
            {
                // dotConnect binds a name to the first parameter of that name; MySqlConnector refuses repeats.
                var name = parameter.ParameterName?.TrimStart('@', '?');
                if (names.Add(name))
                {
                    var inner = parameter.ToMySqlConnector();
                    // Names that differ in case only (@identifier, @Identifier) are two parameters to dotConnect but one
                    // to MySqlConnector: the later one goes over under a name of its own, in the SQL text as well.
                    if (_inner.Parameters.Contains(name))
                    {
                        inner.ParameterName = "@p" + names.Count + "_" + name;
                        commandText = Regex.Replace(commandText, @"(?<![\w@?])[@?]" + Regex.Escape(name) + @"(?!\w)", inner.ParameterName);
                    }
                    _inner.Parameters.Add(inner);
                }
            }
            _inner.CommandText = commandText;
            return MySqlException.Translate(call);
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
