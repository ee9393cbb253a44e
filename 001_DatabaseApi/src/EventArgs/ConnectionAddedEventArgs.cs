/*
 * Event argument classes that Database fills when it raises its timeout, connection-added and
 * connection-dropped events; each is a plain set of settable properties, and OpenConnections holds
 * the pool's connection count when the event is raised.
 */
using System;

namespace DatabaseApi.EventArgs
{
    public class QueryTimeoutEventArgs : System.EventArgs
    {
        public DateTime ReservedDate { get; set; }
        public string Guid { get; set; }
        public string CommandName { get; set; }
        public int PID { get; set; }
    }

    public class ConnectionAddedEventArgs : System.EventArgs
    {
        public int OpenConnections { get; set; }
    }

    public class ConnectionDroppedEventArgs : System.EventArgs
    {
        public int OpenConnections { get; set; }
        public Exception Exception { get; set; }
        public int RetryCount { get; set; }
        public string CommandText { get; set; }
    }
}
