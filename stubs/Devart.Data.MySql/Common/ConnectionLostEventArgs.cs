// Stand-in for Devart dotConnect for MySQL, handing on to MySqlConnector.
using System;
using System.Data.Common;

namespace Devart.Common
{
    /// <summary>
    /// What a handler of a lost connection is told (how often it was tried), and where it sets
    /// whether to run again. Connection, cause and context are taken but not kept: nothing reads them.
    /// </summary>
    public class ConnectionLostEventArgs : EventArgs
    {
        public ConnectionLostEventArgs(DbConnection connection, ConnectionLostCause cause, ConnectionLostContext context, RetryMode retryMode, int attemptNumber)
        {
            RetryMode = retryMode;
            AttemptNumber = attemptNumber;
        }

        public RetryMode RetryMode { get; set; }

        public int AttemptNumber { get; }
    }

    public enum ConnectionLostCause
    {
        Execute,
    }

    public enum ConnectionLostContext
    {
        None,
    }

    public enum RetryMode
    {
        Raise,
        Reexecute,
    }
}
