using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using System.Xml;
using IxriNo.DataWarehouse.Webservice.Controller;
using IxriNo.DataWarehouse.Webservice.Models;
using Xunit;

namespace CyraRex.Tests
{
    public class WebserviceTests
    {
        [Fact]
        public async Task PostXmlTransactionSendsRequestAndReadsResponse()
        {
            var port = FreePort();
            using var listener = new HttpListener();
            listener.Prefixes.Add($"http://127.0.0.1:{port}/");
            listener.Start();

            var served = Task.Run(() =>
            {
                var context = listener.GetContext();
                var document = new XmlDocument();
                document.Load(context.Request.InputStream);
                HttpXmlController.FromXML(document, out HttpXmlRequest received);

                var response = new HttpXmlResponse { Action = received.Action + "Answer" };
                response.Parameters.Add(new Parameter { Key = "echo", Value = received.Parameters[0].Value });
                var bytes = System.Text.Encoding.UTF8.GetBytes(HttpXmlController.ToXML(response).OuterXml);
                context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                context.Response.Close();
            });

            var request = new HttpXmlRequest { Action = "Register" };
            request.Parameters.Add(new Parameter { Key = "key", Value = "ABC-123" });
            var answer = await Task.Run(() => HttpXmlController.PostXMLTransaction($"http://127.0.0.1:{port}/RegistrationService.ashx", HttpXmlController.ToXML(request)));
            await served;

            HttpXmlController.FromXML(answer, out HttpXmlResponse parsed);
            Assert.Equal("RegisterAnswer", parsed.Action);
            Assert.Equal("echo", parsed.Parameters[0].Key);
            Assert.Equal("ABC-123", parsed.Parameters[0].Value);
        }

        [Fact]
        public void PostXmlTransactionToClosedPortThrows()
        {
            var request = HttpXmlController.ToXML(new HttpXmlRequest { Action = "Register" });
            Assert.ThrowsAny<Exception>(() => HttpXmlController.PostXMLTransaction($"http://127.0.0.1:{FreePort()}/", request));
        }

        [Fact]
        public void ServiceFileGivesTheThreeServiceUrls()
        {
            var file = Path.GetTempFileName();
            File.WriteAllText(file, "url=http://127.0.0.1:8080/service");

            ServiceUrlController.InitializeServiceUrl(file, out var registration, out var connection, out var update);

            Assert.Equal("http://127.0.0.1:8080/service/RegistrationService.ashx", registration);
            Assert.Equal("http://127.0.0.1:8080/service/ConnectionService.ashx", connection);
            Assert.Equal("http://127.0.0.1:8080/service/UpdateService.ashx", update);
        }

        [Fact]
        public void ServiceFileWithoutUrlOrMissingIsRefused()
        {
            var file = Path.GetTempFileName();
            File.WriteAllText(file, "address=http://127.0.0.1/");

            Assert.Throws<Exception>(() => ServiceUrlController.InitializeServiceUrl(file, out _, out _, out _));
            Assert.Throws<Exception>(() => ServiceUrlController.InitializeServiceUrl(file + ".missing", out _, out _, out _));
        }

        private static int FreePort()
        {
            var socket = new TcpListener(IPAddress.Loopback, 0);
            socket.Start();
            var port = ((IPEndPoint)socket.LocalEndpoint).Port;
            socket.Stop();
            return port;
        }
    }
}
