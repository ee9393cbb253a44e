// Stand-in for Devart dotConnect for MySQL, handing on to MySqlConnector.
using System.Data;
using System.Data.Common;

namespace Devart.Data.MySql
{
    /// <summary>
    /// Transaction handing on to a MySqlConnector transaction; its Connection is the connection that began
    /// it (null once committed or rolled back), so a command can be moved onto it.
    /// </summary>
    public class MySqlTransaction : DbTransaction
    {
        private readonly MySqlConnection _connection;

        internal MySqlTransaction(MySqlConnection connection, MySqlConnector.MySqlTransaction inner)
        {
            _connection = connection;
            Inner = inner;
        }

        internal MySqlConnector.MySqlTransaction Inner { get; }

        protected override DbConnection DbConnection => Inner.Connection == null ? null : _connection;

        public override IsolationLevel IsolationLevel => Inner.IsolationLevel;

        public override void Commit()
        {
            MySqlException.Translate(Inner.Commit);
        }

        public override void Rollback()
        {
            MySqlException.Translate(Inner.Rollback);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                Inner.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
