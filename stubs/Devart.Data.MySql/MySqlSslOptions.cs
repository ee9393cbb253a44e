// Stand-in for Devart dotConnect for MySQL, handing on to MySqlConnector.
namespace Devart.Data.MySql
{
    /// <summary>
    /// Paths of the PEM files for an SSL connection; MySqlConnection hands them on when it opens.
    /// </summary>
    public class MySqlSslOptions
    {
        public string CACert { get; set; }

        public string Cert { get; set; }

        public string Key { get; set; }
    }
}
