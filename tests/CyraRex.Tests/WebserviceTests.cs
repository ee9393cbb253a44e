using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using IxriNo.DataWarehouse.Webservice.Controller;
using IxriNo.DataWarehouse.Webservice.Models;
using Xunit;

namespace CyraRex.Tests
{
    /// <summary>
    /// The services' refusals: the fixture reads a service file and the licence test posts to the licence server.
    /// </summary>
    public class WebserviceTests
    {
        [Fact]
        public void PostXmlTransactionToClosedPortThrows()
        {
            var socket = new TcpListener(IPAddress.Loopback, 0);
            socket.Start();
            var port = ((IPEndPoint)socket.LocalEndpoint).Port;
            socket.Stop();
            var request = HttpXmlController.ToXML(new HttpXmlRequest { Action = "Register" });

            // The failure reaches the caller as a plain exception carrying the message of the refused connection.
            var refusal = Assert.Throws<Exception>(() => HttpXmlController.PostXMLTransaction($"http://127.0.0.1:{port}/", request));
            Assert.Contains("refused", refusal.Message);
        }

        [Fact]
        public void ServiceFileWithoutUrlOrMissingIsRefused()
        {
            var file = Path.GetTempFileName();
            File.WriteAllText(file, "address=http://127.0.0.1/");

            Assert.Equal("Service Url ungültig.", Assert.Throws<Exception>(() => ServiceUrlController.InitializeServiceUrl(file, out _, out _, out _)).Message);
            Assert.Equal("Service Url fehlt.", Assert.Throws<Exception>(() => ServiceUrlController.InitializeServiceUrl(file + ".missing", out _, out _, out _)).Message);
            File.Delete(file);
        }
    }
}
