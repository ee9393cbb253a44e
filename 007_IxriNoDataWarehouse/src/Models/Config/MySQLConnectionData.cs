/*
 * Keeps MySQL connection settings, storing server, port, database, user and password only in
 * encrypted form: each of those properties runs Encrypter.EncryptString on set and
 * Encrypter.DecryptString on get, while the SSL options are plain auto-properties. DeepCopy builds
 * a separate instance through the public properties.
 */
using IxriNo.DataWarehouse.Controller;
using System;

namespace IxriNo.DataWarehouse.Models.Config
{
    [Serializable]
    public class MySqlConnectionData
    {
        public MySqlConnectionData()
        {
            // Goes through the Port setter, so even the default is held encrypted like the other
            // values.
            Port = "3306";
        }
        public string Server 
        {   get { return Encrypter.DecryptString(_server); }
            set { _server = Encrypter.EncryptString(value); }
        }
        public string Port
        {
            get { return Encrypter.DecryptString(_port); }
            set { _port = Encrypter.EncryptString(value); }
        }
        public string Database
        {
            get { return Encrypter.DecryptString(_database); }
            set { _database = Encrypter.EncryptString(value); }
        }
        public string User
        {
            get { return Encrypter.DecryptString(_user); }
            set { _user = Encrypter.EncryptString(value); }
        }
        public string Password
        {
            get { return Encrypter.DecryptString(_password); }
            set { _password =  Encrypter.EncryptString(value); }
        }

        public bool UseSsl { get; set; }
        public string SslCaCertFilePath { get; set; }
        public string SslClientCertFilePath { get; set; }
        public string SslClientKeyFilePath { get; set; }

        /// <summary>
        /// These fields hold only the encrypted text; read them through the properties to get plain
        /// values.
        /// </summary>
        private string _server;
        private string _port;
        private string _database;
        private string _user;
        private string _password;

        public MySqlConnectionData DeepCopy()
        {
            // Each value is read decrypted and set again on the copy, so the copy encrypts it
            // anew; a null or empty Port falls back to 3306.
            return new MySqlConnectionData
            {
                Server = Server,
                Port = !string.IsNullOrEmpty(Port) ? Port : "3306",
                Database = Database,
                User = User,
                Password = Password,
                UseSsl = UseSsl,
                SslCaCertFilePath = SslCaCertFilePath,
                SslClientCertFilePath = SslClientCertFilePath,
                SslClientKeyFilePath = SslClientKeyFilePath
            };
        }
    }
}
