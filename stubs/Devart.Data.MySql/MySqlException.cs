// Stand-in for Devart dotConnect for MySQL, handing on to MySqlConnector.
using System;
using System.Data.Common;

namespace Devart.Data.MySql
{
    /// <summary>
    /// Error reported by the server (or the client library), with the server's error number and
    /// SQLSTATE.
    /// </summary>
    public class MySqlException : DbException
    {
        private readonly string _sqlState;

        public MySqlException(string message, int code, string sqlState, Exception innerException)
            : base(message, innerException)
        {
            Code = code;
            _sqlState = sqlState;
        }

        /// <summary>
        /// The server's error number, e.g. 1045 for a refused login.
        /// </summary>
        public int Code { get; }

        public override string SqlState => _sqlState;

        /// <summary>
        /// Runs a MySqlConnector call and gives its errors as this exception.
        /// </summary>
        internal static T Translate<T>(Func<T> call)
        {
            try
            {
                return call();
            }
            catch (MySqlConnector.MySqlException exception)
            {
                throw new MySqlException(exception.Message, exception.Number, exception.SqlState, exception);
            }
        }

        internal static void Translate(Action call)
        {
            Translate(() =>
            {
                call();
                return 0;
            });
        }
    }
}
