// Stand-in for OpenPop.NET: POP3 client, handing on to MailKit's Pop3Client.
using System;
using MailKit.Security;
using OpenPop.Mime;

namespace OpenPop.Pop3
{
    /// <summary>
    /// POP3 session. Message numbers are 1-based as in POP3; deletions take effect when the client
    /// is disposed (QUIT).
    /// </summary>
    public class Pop3Client : IDisposable
    {
        private readonly MailKit.Net.Pop3.Pop3Client _client = new MailKit.Net.Pop3.Pop3Client();

        public bool Connected => _client.IsConnected;

        public void Connect(string hostname, int port, bool useSsl)
        {
            _client.Connect(hostname, port, useSsl ? SecureSocketOptions.SslOnConnect : SecureSocketOptions.None);
        }

        public void Authenticate(string username, string password)
        {
            _client.Authenticate(username, password);
        }

        public int GetMessageCount()
        {
            return _client.GetMessageCount();
        }

        public Message GetMessage(int messageNumber)
        {
            return new Message(_client.GetMessage(messageNumber - 1));
        }

        public void DeleteMessage(int messageNumber)
        {
            _client.DeleteMessage(messageNumber - 1);
        }

        public void Disconnect()
        {
            if (_client.IsConnected)
            {
                _client.Disconnect(true);
            }
        }

        public void Dispose()
        {
            try
            {
                Disconnect();
            }
            finally
            {
                _client.Dispose();
            }
        }
    }
}
