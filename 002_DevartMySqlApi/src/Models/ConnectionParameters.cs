/*
 * Plain settable holder for a session identifier, server, database and login credentials.
 */
namespace DevartMySqlApi.Models
{
    public class ConnectionParameters
    {
        public string SessionId { get; set; }
        public string Server { get; set; }
        public string Database { get; set; }
        public string User { get; set; }
        public string Password { get; set; }
    }
}
