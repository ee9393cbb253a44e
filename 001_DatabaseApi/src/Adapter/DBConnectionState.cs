/*
 * Wraps one database connection with a reservation flag so only one caller at a time holds it,
 * recording when and by which pid it was taken. Reserve must succeed before GetConnection hands
 * out the connection, SetCommand restarts the reservation clock, IsOverDue compares that clock
 * with the command's or connection's timeout, and Free clears the reservation.
 */
using System;
using System.Data;

namespace DatabaseApi.Adapter
{
    class DBConnectionState
    {
        public bool Reserved { get; private set; }
        public string Guid { get; private set; }
        public DateTime? ReservedSince { get; private set; }
        public string CommandText => Command.CommandText;
        public int PID { get; private set; }

        /// <summary>
        /// A reservation counts as overdue once it exceeds its timeout by this factor.
        /// </summary>
        const decimal OVERDUE_TIMEOUT_FACTOR = 1.2m;

        IDbConnection Connection { get; set; }
        IDbCommand Command { get; set; }

        object Lock { get; set; }

        internal DBConnectionState(IDbConnection connection)
        {
            Guid = System.Guid.NewGuid().ToString();
            Reserved = false;
            Lock = new object();
            Connection = connection;
        }

        public bool Reserve(int pid)
        {
            // The unlocked check lets busy connections fail fast; the check is repeated inside the
            // lock so only one of several concurrent callers can win.
            if (Reserved) return false;

            lock (Lock)
            {
                if (Reserved) return false;
                if (ReservedSince != null) throw new Exception("somehow managed to trick the Lock.");

                ReservedSince = DateTime.Now;
                Reserved = true;
                PID = pid;

                return true;
            }
        }

        public void SetCommand(IDbCommand command)
        {
            Command = command;
            // The overdue clock restarts here, so it measures from the latest command rather than
            // from Reserve.
            ReservedSince = DateTime.Now;
        }

        public IDbConnection GetConnection()
        {
            lock (Lock)
            {
                if (Reserved) return Connection;
            }

            throw new Exception("trying to use unreserved connection...");
        }

        public bool IsOverDue()
        {
            bool overDue = false;
            if (Reserved)
            {
                if (ReservedSince != null)
                {
                    var timeoutTime = DateTime.Now;
                    // A CommandTimeout of 30 gives Math.Floor(36.0) = 36 seconds after
                    // ReservedSince; with no command set, the connection's timeout is used the
                    // same way.
                    if (Command != null) timeoutTime = ReservedSince.Value.AddSeconds((int)Math.Floor(Command.CommandTimeout * OVERDUE_TIMEOUT_FACTOR));
                    else timeoutTime = ReservedSince.Value.AddSeconds((int)Math.Floor(Connection.ConnectionTimeout * OVERDUE_TIMEOUT_FACTOR));

                    overDue = timeoutTime < DateTime.Now;
                }
            }
            return overDue;
        }

        public void Free()
        {
            ReservedSince = null;
            Command = null;
            PID = -2;
            Reserved = false;
        }

        public void Dispose()
        {
            try
            {
                // Exceptions are swallowed so a call from the finalizer never throws.
                Connection?.Dispose();
            }
            catch (Exception)
            {
                // ignored
            }
        }
        ~DBConnectionState()
        {
            Dispose();
        }
    }
}
