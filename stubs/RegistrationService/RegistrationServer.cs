// Stand-in for the licence server (RegistrationService.ashx, ConnectionService.ashx, UpdateService.ashx) on 127.0.0.1: it issues no licence, so every request is refused.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using System.Xml;
using IxriNo.DataWarehouse.Webservice.Controller;
using IxriNo.DataWarehouse.Webservice.Models;

namespace RegistrationService;

public sealed class RegistrationServer : IDisposable
{
    private readonly HttpListener _listener = new HttpListener();

    /// <summary>Base address to write into the service file (url=...), e.g. http://127.0.0.1:5123/.</summary>
    public string BaseAddress { get; }

    /// <summary>Actions of the requests received, in order.</summary>
    public System.Collections.Concurrent.ConcurrentQueue<string> Received { get; } = new();

    /// <summary>Starts listening on 127.0.0.1; port 0 takes a free one.</summary>
    public RegistrationServer(int port = 0)
    {
        if (port == 0)
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
        }
        BaseAddress = $"http://127.0.0.1:{port}/";
        _listener.Prefixes.Add(BaseAddress);
        _listener.Start();
        Task.Run(ServeAsync);
    }

    private async Task ServeAsync()
    {
        while (_listener.IsListening)
        {
            HttpListenerContext context;
            try { context = await _listener.GetContextAsync(); }
            catch (Exception) { return; }
            try { Answer(context); }
            catch (Exception) { context.Response.StatusCode = 400; }
            finally { context.Response.Close(); }
        }
    }

    private void Answer(HttpListenerContext context)
    {
        var document = new XmlDocument();
        using (var reader = new StreamReader(context.Request.InputStream, Encoding.UTF8))
        {
            document.LoadXml(reader.ReadToEnd());
        }
        HttpXmlController.FromXML(document, out HttpXmlRequest request);
        Received.Enqueue(request.Action);

        // No master key, database, customer or cloud account is known here: whatever is asked is refused.
        var response = new HttpXmlResponse { Action = "Service-Error" };
        response.Parameters.Add(new Parameter { Key = "Message", Value = $"{request.Action} refused: this service issues no licences." });
        var bytes = Encoding.UTF8.GetBytes(HttpXmlController.ToXML(response).OuterXml);
        context.Response.ContentType = "text/xml; charset=utf-8";
        context.Response.OutputStream.Write(bytes, 0, bytes.Length);
    }

    public void Dispose() => _listener.Close();
}
