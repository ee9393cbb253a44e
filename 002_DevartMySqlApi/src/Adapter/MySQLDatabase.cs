/*
 * Adapts the shared Database base class to MySQL through the Devart driver. The constructors only
 * store server, credential, procedure path and SSL settings. Each Create...Connection call builds
 * a fresh connection string from these and returns a new MySqlConnection, which the command
 * factories open and bind commands to. Stored-procedure commands come from one SQLProcedureLibary
 * cached in a static field and shared by every instance. Connect, Disconnect and Ping act instead
 * on the single connection held in the Connection property, which must be assigned before they
 * run.
 */
using System;
using System.Data;
using System.Linq;
using System.Text;
using DatabaseApi;
using DatabaseApi.Adapter;
using DatabaseApi.StoredProcedures;
using Devart.Common;
using Devart.Data.MySql;
namespace DevartMySqlApi.Adapter
{
    public class MySQLDatabase : Database
	{
		/// <summary>
		/// Set by Connect and cleared by Disconnect; it does not change if the held connection
		/// drops or is closed elsewhere.
		/// </summary>
		private bool _connected;

		/// <summary>
		/// When true, Connect and Disconnect do nothing and leave the held connection as it is.
		/// </summary>
		private bool _offline;

		private string _procedurePath;

		private string _server;

		private string _port;

		private string _database;

		private string _uid;

		private string _password;

		private bool _sslMode;

		private string _sslCertCA;

		private string _sslCertClient;

		private string _sslKeyClient;

		private MySqlConnection _connection;

		private MySqlCommand _command;

		private IDataReader _reader;

		/// <summary>
		/// Static, so the first instance that builds a stored-procedure command fixes the procedure
		/// path for all instances; later paths are ignored while the cache is non-null.
		/// </summary>
		public static SQLProcedureLibary _procLibraryCache;

		public override string SessionId
		{
			get;
			set;
		}

		public override string ServerAddress
		{
			get
			{
				return _server;
			}
		}

		public bool Connected
		{
			get
			{
				return _connected;
			}
		}

		public bool Offline
		{
			get
			{
				return _offline;
			}
			set
			{
				_offline = value;
			}
		}

		public MySqlConnection Connection
		{
			get
			{
				return _connection;
			}
			set
			{
				_connection = value;
			}
		}

		public MySqlCommand Command
		{
			get
			{
				return _command;
			}
			set
			{
				_command = value;
			}
		}

		public IDataReader Reader
		{
			get
			{
				return _reader;
			}
			set
			{
				_reader = value;
			}
		}

		public MySQLDatabase(string server, string port, string database, string uid, string password, string procedurePath, bool enableSsl = false)
		{
			Initialize(server, port, database, uid, password, procedurePath, enableSsl);
		}

		/// <summary>
		/// Always enables SSL; the three certificate values reach a connection only when all of
		/// them are non-empty.
		/// </summary>
		public MySQLDatabase(string server, string port, string database, string uid, string password, string procedurePath, string sslCertCA, string sslCertClient, string sslKeyClient)
		{
			Initialize(server, port, database, uid, password, procedurePath, enableSsl: true);
			_sslCertCA = sslCertCA;
			_sslCertClient = sslCertClient;
			_sslKeyClient = sslKeyClient;
		}

		private void Initialize(string server, string port, string database, string uid, string password, string procedurePath, bool enableSsl)
		{
			_server = server;
			_port = port;
			_database = database;
			_uid = uid;
			_password = password;
			_procedurePath = procedurePath;
			_sslMode = enableSsl;
			base.EscapeBackslash = true;
		}

		public void Connect()
		{
			// Guarding on _connected makes repeated calls open the connection only once;
			// _connection must already be set through Connection, or Open throws.
			if (!_connected && !_offline)
			{
				_connection.Open();
				_connected = true;
			}
		}

		public void Disconnect()
		{
			if (_connected && !_offline)
			{
				_connection.Close();
				_connected = false;
			}
		}

		public bool Ping()
		{
			// Any exception, including one from a null held connection, becomes false instead of
			// propagating.
			try
			{
				_connection.Ping();
				return true;
			}
			catch
			{
				return false;
			}
		}

		public override IDbConnection CreateUnpooledConnection()
		{
			// Each call returns a new, unopened connection; with server db1 and port 3306 the
			// string reads
			// SERVER=db1;DATABASE=...;PORT=3306;UID=...;PASSWORD=...;CharSet=utf8;Pooling=false;.
			StringBuilder stringBuilder = new StringBuilder();
			stringBuilder.Append("SERVER=");
			stringBuilder.Append(_server);
			stringBuilder.Append(";");
			stringBuilder.Append("DATABASE=");
			stringBuilder.Append(_database);
			stringBuilder.Append(";");
			stringBuilder.Append("PORT=");
			stringBuilder.Append(_port);
			stringBuilder.Append(";");
			stringBuilder.Append("UID=");
			stringBuilder.Append(_uid);
			stringBuilder.Append(";");
			stringBuilder.Append("PASSWORD=");
			stringBuilder.Append(_password);
			stringBuilder.Append(";");
			stringBuilder.Append("CharSet=utf8;");
			stringBuilder.Append("Pooling=false;");
			if (_sslMode)
			{
				stringBuilder.Append("protocol=SSL;");
			}
			MySqlConnection mySqlConnection = new MySqlConnection(stringBuilder.ToString());
			// Client certificates are applied only when SSL is on and all three values are
			// non-empty; if one is missing, the connection uses protocol=SSL without them.
			if (_sslMode && !string.IsNullOrEmpty(_sslCertCA) && !string.IsNullOrEmpty(_sslCertClient) && !string.IsNullOrEmpty(_sslKeyClient))
			{
				mySqlConnection.SslOptions.CACert = _sslCertCA;
				mySqlConnection.SslOptions.Cert = _sslCertClient;
				mySqlConnection.SslOptions.Key = _sslKeyClient;
			}
			return mySqlConnection;
		}

		public override IDbConnection CreateConnection()
		{
			// Builds the same string as CreateUnpooledConnection, Pooling=false included, so both
			// factories configure connections alike.
			StringBuilder stringBuilder = new StringBuilder();
			stringBuilder.Append("SERVER=");
			stringBuilder.Append(_server);
			stringBuilder.Append(";");
			stringBuilder.Append("DATABASE=");
			stringBuilder.Append(_database);
			stringBuilder.Append(";");
			stringBuilder.Append("PORT=");
			stringBuilder.Append(_port);
			stringBuilder.Append(";");
			stringBuilder.Append("UID=");
			stringBuilder.Append(_uid);
			stringBuilder.Append(";");
			stringBuilder.Append("PASSWORD=");
			stringBuilder.Append(_password);
			stringBuilder.Append(";");
			stringBuilder.Append("CharSet=utf8;");
			stringBuilder.Append("Pooling=false;");
			if (_sslMode)
			{
				stringBuilder.Append("protocol=SSL;");
			}
			MySqlConnection mySqlConnection = new MySqlConnection(stringBuilder.ToString());
			if (_sslMode && !string.IsNullOrEmpty(_sslCertCA) && !string.IsNullOrEmpty(_sslCertClient) && !string.IsNullOrEmpty(_sslKeyClient))
			{
				mySqlConnection.SslOptions.CACert = _sslCertCA;
				mySqlConnection.SslOptions.Cert = _sslCertClient;
				mySqlConnection.SslOptions.Key = _sslKeyClient;
			}
			return mySqlConnection;
		}

		public void ConnectionLost(object sender, ConnectionLostEventArgs e)
		{
			// Attempts 0 through 9 are re-executed and logged; for example, attempt 3 sets
			// Reexecute, while attempt 10 or more sets Raise so the error reaches the caller.
			if (e.AttemptNumber < 10)
			{
				e.RetryMode = RetryMode.Reexecute;
				Console.WriteLine($"Connection lost. Attempts: {e.AttemptNumber}");
			}
			else
			{
				e.RetryMode = RetryMode.Raise;
			}
		}

		private static void OnEvent(object sender, MonitorEventArgs e)
		{
			// Only BeforeEvent trace points are written to the console; all others are ignored.
			if (e.TracePoint == MonitorTracePoint.BeforeEvent)
			{
				Console.WriteLine("Description: " + e.Description);
				Console.WriteLine(" Extra info: " + e.ExtraInfo);
			}
		}

		public override IDbConnection CreateOpenUnpooledConnection()
		{
			// The returned connection is already open, and the caller owns it and must close it.
			IDbConnection dbConnection = CreateUnpooledConnection();
			dbConnection.Open();
			return dbConnection;
		}

		public override IDbConnection CreateOpenConnection()
		{
			IDbConnection dbConnection = CreateConnection();
			dbConnection.Open();
			return dbConnection;
		}

		public override IDbCommand CreateCommand(string commandText, IDbConnection connection)
		{
			// The cast throws InvalidCastException for any connection that is not a
			// MySqlConnection.
			return new MySqlCommand(commandText, (MySqlConnection)connection);
		}

		public override IDbCommand CreateStoredProcCommand(string procName)
		{
			// Opens a new connection for each command; the caller must close it through the
			// command's Connection.
			IDbConnection connection = CreateOpenConnection();
			return CreateStoredProcCommand(procName, connection);
		}

		public override IDbCommand CreateStoredProcCommand(string procName, IDbConnection connection)
		{
			if (_procLibraryCache == null)
			{
				// Built lazily on the first stored-procedure request, from the path of whichever
				// instance makes it.
				_procLibraryCache = new SQLProcedureLibary(_procedurePath);
			}
			return _procLibraryCache.CreateCommand(procName, connection);
		}

		public override IDbCommand CreateCommand(string commandText)
		{
			IDbConnection connection = CreateOpenConnection();
			return CreateCommand(commandText, connection);
		}

		/// <summary>
		/// The connection is opened outside the pool, so no reservation locks it; the caller must
		/// close it through Command.Connection.
		/// </summary>
		public override IDbCommand CreateCommand()
		{
			IDbConnection connection = CreateOpenUnpooledConnection();
			// The empty text means the caller must set CommandText before executing.
			return CreateCommand(string.Empty, connection);
		}

		public override IDataParameter CreateParameter(string parameterName, object parameterValue)
		{
			return new MySqlParameter(parameterName, parameterValue);
		}

		[Obsolete("Inhalt auskommentiert, da zu faul alle einzelnen Aufrufe zu entfernen. Methode ASAP ganz rausschmeissen.")]
		public override void CreateSynchronizingLog(string user, string hashcode, string type, string action, string billingSettingsHashcode)
		{
		}

		private ConnectionLostEventArgs GetConnectionLost0AttemptsEventArgs()
		{
			// Supplies attempt number 0 with no connection, as input for ConnectionLost.
			return new ConnectionLostEventArgs(null, ConnectionLostCause.Execute, ConnectionLostContext.None, RetryMode.Reexecute, 0);
		}

		private ConnectionLostEventArgs GetConnectionLost10AttemptsEventArgs()
		{
			return new ConnectionLostEventArgs(null, ConnectionLostCause.Execute, ConnectionLostContext.None, RetryMode.Reexecute, 10);
		}

		public bool RaiseLostConnection0Attempts(IDbConnection connection)
		{
			MySqlConnection mySqlConnection = (MySqlConnection)connection;
			ConnectionLostEventArgs connectionLost0AttemptsEventArgs = GetConnectionLost0AttemptsEventArgs();
			ConnectionLost(connection, connectionLost0AttemptsEventArgs);
			// Returns true when ConnectionLost chose Reexecute, which attempt 0 yields because 0
			// is below the limit of 10.
			return connectionLost0AttemptsEventArgs.RetryMode == RetryMode.Reexecute;
		}

		public bool RaiseLostConnection10Attempts(IDbConnection connection)
		{
			MySqlConnection mySqlConnection = (MySqlConnection)connection;
			ConnectionLostEventArgs connectionLost10AttemptsEventArgs = GetConnectionLost10AttemptsEventArgs();
			ConnectionLost(connection, connectionLost10AttemptsEventArgs);
			// Returns true when ConnectionLost chose Raise; attempt 10 fails the below-10 test, so
			// this returns true under the current limit.
			return connectionLost10AttemptsEventArgs.RetryMode == RetryMode.Raise;
		}
	}
}
