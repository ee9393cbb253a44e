/*
 * Adapts the Database base class to a local SQLite file. Connections come from the database path,
 * and commands and parameters are SQLite types. Stored-procedure commands are built by
 * SQLProcedureLibary from the procedure path. The overloads that take no connection open one
 * through CreateOpenConnection. The pooled and unpooled variants return the same kind of fresh
 * connection.
 */
using DatabaseApi.Adapter;
using DatabaseApi.StoredProcedures;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.SQLite;
using System.Text.Json;

namespace SqliteApi.Adapter
{
    public class SQLiteDatabase : Database
    {
        private string _databasePath;
        private string _procedurePath;

        /// <summary>
        /// The load queries of the storables aggregate their collections with MySQL's
        /// json_arrayagg; SQLite connections get it as an aggregate of their own.
        /// </summary>
        static SQLiteDatabase()
        {
            // A static constructor runs once, before the first instance is created, so every
            // connection made afterwards by CreateConnection can call the function.
            SQLiteFunction.RegisterFunction(typeof(JsonArrayAgg));
        }

        /// <summary>
        /// The values of the group as a JSON array (as SQLite's json_group_array gives them); null
        /// for no rows, as in MySQL.
        /// </summary>
        [SQLiteFunction(Name = "json_arrayagg", Arguments = 1, FuncType = FunctionType.Aggregate)]
        private class JsonArrayAgg : SQLiteFunction
        {
            /// <summary>
            /// contextData is null at the first row of each group, so the list is created there.
            /// DBNull becomes null so it serializes as JSON null; for example, the rows 1, NULL,
            /// 'a' give [1,null,"a"].
            /// </summary>
            public override void Step(object[] args, int stepNumber, ref object contextData)
            {
                ((List<object>)(contextData ??= new List<object>())).Add(args[0] is DBNull ? null : args[0]);
            }

            public override object Final(object contextData)
            {
                // contextData stays null only if Step never ran, so an empty group yields SQL NULL
                // rather than "[]".
                return contextData == null ? null : JsonSerializer.Serialize(contextData);
            }
        }

        public SQLiteDatabase(string databasePath, string procedurePath)
        {
            _databasePath = databasePath;
            _procedurePath = procedurePath;

            //Datenbank ändert backslash
            EscapeBackslash = false;
        }

        public override string SessionId { get; set; }

        public override string ServerAddress => null;

        public override IDbConnection CreateUnpooledConnection() => CreateConnection();

        public override IDbConnection CreateConnection()
        {
            SQLiteConnection connection = new SQLiteConnection();
            // The path is appended as is, with no quoting or further options.
            connection.ConnectionString = "Data Source="+ _databasePath;

            return connection;
        }

        public override IDbCommand CreateCommand() => new SQLiteCommand();

        public override IDbConnection CreateOpenUnpooledConnection() => CreateOpenConnection();

        public override IDbConnection CreateOpenConnection()
        {
            var connection = CreateConnection();
            // The caller owns the opened connection and must close or dispose it.
            connection.Open();
            return connection;
        }

        public override IDbCommand CreateCommand(string commandText)
        {
            // The command gets a newly opened connection that the caller has to close.
            var connection = CreateOpenConnection();
            return CreateCommand(commandText, connection);
        }

        public override IDbCommand CreateCommand(string commandText, IDbConnection connection)
        {
            // The cast throws InvalidCastException for any connection that is not a
            // SQLiteConnection.
            SQLiteCommand command = new SQLiteCommand((SQLiteConnection)connection);
            command.CommandText = commandText;

            return command;
        }

        public override IDbCommand CreateStoredProcCommand(string procName)
        {
            var connection = CreateOpenConnection();
            return CreateStoredProcCommand(procName, connection);
        }

        public override IDbCommand CreateStoredProcCommand(string procName, IDbConnection connection)
        {
            // A new library is built from _procedurePath on every call, and nothing is cached
            // here.
            SQLProcedureLibary procedureLibary = new SQLProcedureLibary(_procedurePath);
            return procedureLibary.CreateCommand(procName, connection);
        }

        public override IDataParameter CreateParameter(string parameterName, object parameterValue)
        {
            SQLiteParameter parameter = new SQLiteParameter();
            parameter.ParameterName = parameterName;
            parameter.Value = parameterValue;

            return parameter;
        }

        public override void CreateSynchronizingLog(string user, string hashcode, string type, string action, string billingSettingsHashcode) { }
    }
}
