using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using CyroRex.mPOS.ApiClient;
using CyroRex.Portos.Link.Infrastructure.Services.API;
using Newtonsoft.Json.Linq;

namespace CyroRex.Portos.Link.Tests
{
    /// <summary>
    /// A local HTTP listener in the place of CyroRex.Portos.API: a GET gets the resource's list as <see cref="Lists"/>
    /// holds it (an empty list by default), a POST or PUT gets its body back. It records every request.
    /// </summary>
    sealed class LocalApi : IDisposable
    {
        private readonly HttpListener listener = new HttpListener();

        public LocalApi()
        {
            // Port 0 lets the system pick a free port. The probe is stopped so HttpListener can
            // take that port.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            var port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();

            listener.Prefixes.Add($"http://127.0.0.1:{port}/");
            listener.Start();
            // Requests are served on a background task until the listener closes.
            _ = Task.Run(Serve);

            Client = new PortosClient(new PortosClientOptions { Api = { ServerUrl = $"http://127.0.0.1:{port}/" } });
            // Every request carries a token header, which this listener never checks.
            Client.SetAuthenticationProvider(new TokenProvider());
        }

        public PortosClient Client { get; }

        /// <summary>The JSON items each list path (e.g. "/api/v1/plus") answers with.</summary>
        public Dictionary<string, string> Lists { get; } = new Dictionary<string, string>();

        public List<(string Method, string Path, JObject Body)> Requests { get; } = new List<(string, string, JObject)>();

        private async Task Serve()
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                // GetContextAsync throws once Dispose closes the listener, and that ends the loop.
                try { context = await listener.GetContextAsync(); }
                catch (Exception) { return; }

                // A request without a body, such as a GET, is recorded with a null body.
                var body = new StreamReader(context.Request.InputStream).ReadToEnd();
                var path = context.Request.Url.AbsolutePath;
                // Requests is filled from the serving task while tests run on another thread.
                lock (Requests)
                {
                    Requests.Add((context.Request.HttpMethod, path, body.Length > 0 ? JObject.Parse(body) : null));
                }

                // A GET wraps the path's items in {"Items":[…]}, or an empty array for an unknown
                // path. A POST or PUT echoes its body, so the saved entity is what was sent.
                var answer = context.Request.HttpMethod == "GET"
                    ? "{\"Items\":[" + (Lists.TryGetValue(path, out var items) ? items : "") + "]}"
                    : body;
                var bytes = Encoding.UTF8.GetBytes(answer);
                context.Response.ContentType = "application/json; charset=utf-8";
                context.Response.OutputStream.Write(bytes);
                context.Response.Close();
            }
        }

        /// <summary>
        /// Closing stops listening, which ends Serve.
        /// </summary>
        public void Dispose() => listener.Close();

        private sealed class TokenProvider : IAuthenticationProvider
        {
            public void Authenticate(HttpRequestMessage request) => request.Headers.Add("X-Access-Token", "token");
        }
    }

    /// <summary>The server's domestic currency, euro.</summary>
    sealed class EuroCurrency : ICurrencyService
    {
        public Task<string> GetDomesticCurrencyLabel(CancellationToken cancellationToken) => Task.FromResult("EUR");
    }
}
