// Stand-in for Devart dotConnect for MySQL, handing on to MySqlConnector.
using System.Data;
using System.Data.Common;

namespace Devart.Data.MySql
{
    /// <summary>
    /// Transaction of a MySqlConnection: its Connection is that connection, so a command can be
    /// given transaction.Connection; commit and rollback hand on to MySqlConnector's transaction.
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

        public override IsolationLevel IsolationLevel => Inner.IsolationLevel;

        protected override DbConnection DbConnection => Inner.Connection == null ? null : _connection;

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
