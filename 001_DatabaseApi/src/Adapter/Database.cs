using DatabaseApi.Adapter;
using DatabaseApi.Cryptography;
using DatabaseApi.EventArgs;
using System;
using System.Data;
using System.Threading.Tasks;
using System.Linq;
using System.Collections.Generic;

namespace DatabaseApi.Adapter
{
    public abstract class Database
    {
        public event EventHandler<ConnectionAddedEventArgs> ConnectionAdded;

        public event EventHandler<ConnectionDroppedEventArgs> ConnectionDropped;

        public event EventHandler<QueryTimeoutEventArgs> QueryTimeout;

        public bool EscapeBackslash { get; set; }

        /// <summary>
        /// Pause before early retries.
        /// </summary>
        private const int INITIAL_RETRY_WAIT   =
            20;

        /// <summary>
        /// Pause used once the remaining retries drop below SECONDARY_RETRY_LIMIT.
        /// </summary>
        private const int SECONDARY_RETRY_WAIT = 5000;

        private const int SECONDARY_RETRY_LIMIT = 5;

        private const int QUERY_TIMEOUT_INTERVAL_DELAY = 5000;

        public abstract string SessionId { get; set; }

        public string ConnectionString;

        private ConnectionStateList _connections;

        public abstract IDbConnection CreateConnection();

        /// <summary>
        /// Creates a connection that is not part of the pool
        /// </summary>
        /// <returns></returns>
        public abstract IDbConnection CreateUnpooledConnection();

        /// <summary>
        /// Creates a command with an open completely unlocked connection, use this only to verify the connection state
        /// </summary>
        /// <returns></returns>
        public abstract IDbCommand CreateCommand();

        public abstract IDbConnection CreateOpenConnection();

        /// <summary>
        /// Creates a connection that is not part of the pool but open and ready to use
        /// </summary>
        /// <returns></returns>
        public abstract IDbConnection CreateOpenUnpooledConnection();

        public abstract IDbCommand CreateCommand(string commandText, IDbConnection connection);

        public abstract IDbCommand CreateStoredProcCommand(string procName, IDbConnection connection);

        public abstract IDbCommand CreateStoredProcCommand(string procName);

        public abstract IDataParameter CreateParameter(string parameterName, object parameterValue);

        public abstract IDbCommand CreateCommand(string commandText);

        /// <summary>
        /// Server Address of the opened Database server, if no connection is open, throws an exception!
        /// </summary>
        public abstract string ServerAddress { get; }

        public abstract void CreateSynchronizingLog(string user, string hashcode, string type, string action, string billingSettingsHashcode);

        public int ConnectionCount
        {
            get
            {
                return _connections.Count;
            }
        }

        public Database()
        {
            // Pool connections come from the unpooled factory, so the provider's own pool is not
            // used alongside this one.
            _connections = new ConnectionStateList(CreateOpenUnpooledConnection);
            _connections.ConnectionAdded += OnConnectionAdded;

            // The watcher starts from the constructor and runs for the life of the process; it is
            // never stopped.
            StartTimeoutWatcher();
        }

        public void QueueDbStoredProcCommand(string commandName, Action<IDbCommand> useOpenCommand)
        {
            // One retry per existing connection plus five more; for example 3 connections give 8
            // retries.
            var retryLimit = _connections.Count + SECONDARY_RETRY_LIMIT;
            InternalQueue(CreateStoredProcCommand, commandName, useOpenCommand, retryLimit);
        }

        public void QueueDbCommand(string commandText, Action<IDbCommand> useOpenCommand)
        {
            var retryLimit = _connections.Count + SECONDARY_RETRY_LIMIT;
            InternalQueue(CreateCommand, commandText, useOpenCommand, retryLimit);
        }


        /// <summary>
        /// Creates and opens a command, maximum primary retries is Count, maximum secondary retries is 5.
        /// Retry Count (Primary Retries) must be incremented, so we dont lose out retries by fetching unclosed connections.
        /// Every 2 Primary Fetches should return a closed connection state, since we use a Round Robin Loadbalancer.
        /// </summary>
        private void InternalQueue(Func<string, IDbConnection, IDbCommand> commandType, string commandText, Action<IDbCommand> action, int retryLimit)
        {
            // The process id is the same for every thread, so it identifies the process, not the
            // caller.
            var pid = System.Diagnostics.Process.GetCurrentProcess().Id;
            var connectionState = _connections.ReserveConnection(pid);

            try
            {
                var command = commandType(commandText, connectionState.GetConnection());
                connectionState.SetCommand(command);
                action(command);
            }
            catch (Exception ex)
            {
                // On any failure, including one thrown by the caller's action, the connection is
                // removed and disposed before retrying.
                _connections.Remove(connectionState);

                // Retry count is always reported as 0.
                OnConnectionDropped(ex, 0, commandText);

                if (retryLimit > 0)
                {
                    // Only the last four retries use the long wait; the earlier ones wait 20 ms.
                    if (retryLimit < SECONDARY_RETRY_LIMIT)
                    {
                        System.Threading.Thread.Sleep(SECONDARY_RETRY_WAIT);
                    }
                    else
                    {
                        System.Threading.Thread.Sleep(INITIAL_RETRY_WAIT);
                    }

                    // Retries recurse, so each retry adds a stack frame; when the limit reaches 0
                    // the last exception is rethrown.
                    this.InternalQueue(commandType, commandText, action, retryLimit - 1);
                }
                else
                {
                    throw;
                }
            }
            finally
            {
                // Runs after any nested retry, on a state that may already be removed and
                // disposed.
                connectionState.Free();
            }
        }

        private void OnConnectionAdded(object sender, ConnectionAddedEventArgs e)
        {
            if (ConnectionAdded != null)
            {
                ConnectionAdded(sender, e);
            }
        }

        private void OnConnectionDropped(Exception exception = null, int retryCount = 0, string commandText = null)
        {
            if (ConnectionDropped != null)
            {
                ConnectionDropped(this, new ConnectionDroppedEventArgs() 
                {
                    OpenConnections = _connections.Count,
                    Exception = exception,
                    RetryCount = retryCount,
                    CommandText = commandText
                });
            }
        }

        private void OnQueryTimeout(DBConnectionState lockedconnection)
        {
            if (QueryTimeout != null)
            {
                QueryTimeout(this, new QueryTimeoutEventArgs()
                {
                    CommandName = lockedconnection.CommandText,
                    Guid = lockedconnection.Guid,
                    PID = lockedconnection.PID,
                    ReservedDate = (DateTime)lockedconnection.ReservedSince,
                });
            }
        }

        private void StartTimeoutWatcher()
        {
            Task.Run(async () =>
            {
                while (true)
                {
                    // SearchTimedOutConnections returns a snapshot list, so Remove below does
                    // not change the collection being iterated.
                    var overdue = _connections.SearchTimedOutConnections();

                    foreach (var connection in overdue)
                    {
                        try
                        {
                            OnQueryTimeout(connection);
                        }
                        catch (Exception)
                        {
                            // Reporting one connection must not stop the watcher.
                        }

                        _connections.Remove(connection);
                    }

                    /*
                     * Wait 5 Seconds
                     * */
                    await Task.Delay(QUERY_TIMEOUT_INTERVAL_DELAY);
                }
            });
        }
    }
}
