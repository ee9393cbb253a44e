using DatabaseApi.EventArgs;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading;

namespace DatabaseApi.Adapter
{
    /// <summary>
    /// Pool of reserved or free connection states, growing on demand up to MAX_CONNECTIONS.
    /// </summary>
    internal class ConnectionStateList
    {
        public event EventHandler<ConnectionAddedEventArgs> ConnectionAdded;

        private const int MAX_CONNECTIONS = 20;

        private Func<IDbConnection> _createNewOpenConnection;

        private List<DBConnectionState> _connectionStates;

        private object _connectionsLock;

        public ConnectionStateList(Func<IDbConnection> createNewOpenConnection)
        {
            _connectionStates = new List<DBConnectionState>();
            _connectionsLock  = new object();
            _createNewOpenConnection = createNewOpenConnection;
        }

        /// <summary>
        /// Number of open connections currently in use
        /// </summary>
        public int Count
        {
            get
            {
                // Read without the lock, so the value may be stale under concurrent adds and
                // removes.
                return _connectionStates.Count;
            }
        }

        /// <summary>
        /// Removes a connection state from the List and disposes it.
        /// </summary>
        /// <param name="state"></param>
        public bool Remove(DBConnectionState state)
        {
            bool success = false;
            lock (_connectionsLock)
            {
                success = _connectionStates.Remove(state);
            }
            // The state is disposed even when it was not in the list.
            state.Dispose();
            return success;
        }

        public DBConnectionState ReserveConnection(int pid)
        {
            /*
             * Performs Dirty Reads to find a DBConnectionState which is not reserved yet
             * and Reserves it.
             * If a reservation fails, another connection state is fetched and another reservation is tried.
             * DBConnectionState reservation operations are synchronized, therefore a reservation can fail.
             * If more tasks/threads are running, reservations tried than available connection states in the list
             * a new connection state will be created and reserved.
             * */

            DBConnectionState connectionState = null;
            int iterations = 1;
            bool isReservationSuccessful = false;

            while (connectionState == null || isReservationSuccessful == false)
            {
                // From the second try on, each failed reservation waits 20 ms, reusing
                // MAX_CONNECTIONS as the delay.
                if  (iterations > 1) 
                {
                    Thread.Sleep(MAX_CONNECTIONS); 
                }

                // After about two full round-robin passes fail, a new connection is made; with an
                // empty list this is reached on the first try. At the cap of 20 the loop keeps
                // waiting for a free state.
                if (iterations > 2 * _connectionStates.Count && _connectionStates.Count < MAX_CONNECTIONS)
                {
                    return ReserveNewConnection(pid);
                }
                else
                {
                    connectionState = Next();
                    isReservationSuccessful = connectionState.Reserve(pid);
                    iterations++;
                }
            }

            return connectionState;
        }

        private volatile int _currentVirtualIndex;

        private DBConnectionState Next()
        {
            var currentVirtualIndex = _currentVirtualIndex;

            // Updated without a lock, so concurrent callers can receive the same index; Reserve
            // then decides who wins. Throws DivideByZeroException if the list was emptied between
            // the check and here.
            _currentVirtualIndex = (_currentVirtualIndex + 1) % _connectionStates.Count;

            lock (_connectionsLock)
            {
                // The modulo again guards against the list having shrunk since the index was read.
                return _connectionStates[currentVirtualIndex % _connectionStates.Count];
            }
        }

        private DBConnectionState ReserveNewConnection(int pid)
        {
            var connection = _createNewOpenConnection();
            var reservedConnection = new DBConnectionState(connection);
            // Reserved before being added so no other thread can take it first.
            reservedConnection.Reserve(pid);
            lock (_connectionsLock)
            {
                _connectionStates.Add(reservedConnection);
            }
            OnConnectionAdded();
            return reservedConnection;
        }

        private void OnConnectionAdded()
        {
            if (ConnectionAdded != null)
            {
                ConnectionAdded(this, new ConnectionAddedEventArgs() { OpenConnections = _connectionStates.Count });
            }
        }

        internal IEnumerable<DBConnectionState> SearchTimedOutConnections()
        {
            // Evaluated under the lock into a snapshot list.
            lock (_connectionsLock)
            {
                return _connectionStates.Where(connectionState =>
                {
                    return connectionState.IsOverDue();
                }).ToList();
            }
        }
    }
}
