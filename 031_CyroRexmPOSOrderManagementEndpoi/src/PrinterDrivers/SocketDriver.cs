using System;
using System.IO;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using CyroRex.Common.Extensions;
using CyroRex.mPOS.OrderManagement.Endpoints.Generic.Extensions;
using CyroRex.mPOS.OrderManagement.Endpoints.Generic.Resources;

namespace CyroRex.mPOS.OrderManagement.Endpoints.Generic.PrinterDrivers
{
    /// <summary>
    /// Sends the raw document bytes over TCP to one fixed IPv4 endpoint, on a new socket for
    /// each print that is closed once the bytes are sent.
    /// </summary>
    internal sealed class SocketDriver : IPrinterDriver, IDisposable
    {
        private readonly IPEndPoint ipEndpoint;
        private readonly object socketAccessLock = new object();

        public SocketDriver(string ipAddress, int port)
            : this(IPAddress.Parse(ipAddress), port)
        {
        }

        public SocketDriver(IPAddress ip, int port)
            : this(new IPEndPoint(ip, port))
        {
        }

        public SocketDriver(IPEndPoint ipEndpoint)
        {
            this.ipEndpoint = ipEndpoint ?? throw new ArgumentNullException(nameof(ipEndpoint));
        }

        /// <summary>
        /// Returns false if the ping fails, without trying TCP. A connect that throws also gives
        /// false.
        /// </summary>
        public bool Test()
        {
            using(var ping = new Ping())
            {
                var reply = ping.Send(ipEndpoint.Address);
                if(reply.Status != IPStatus.Success)
                {
                    return false;
                }
            }

            try
            {
                using(var client = new System.Net.Sockets.TcpClient())
                {
                    client.Connect(ipEndpoint);
                    var result = client.Connected;
                    client.Close();
                    return result;
                }
            }
            catch(Exception)
            {
                return false;
            }
        }

        public Task PrintAsync(IDocument document, CancellationToken cancellationToken)
        {
            // The token can only stop the work before it starts. Once Print is running, it runs to
            // the end.
            return Task.Run(() => Print(document), cancellationToken);
        }

        public void Print(IDocument document)
        {
            if (document is null)
            {
                throw new ArgumentNullException(nameof(document));
            }

            // A closed socket cannot connect again, so each print opens its own. InterNetwork limits
            // this driver to IPv4. NoDelay turns off Nagle buffering, so short slips are sent at once.
            using var socket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp)
            {
                NoDelay = true
            };
            var data = document.ToArray();
            // Connect, send and close happen under one lock, so concurrent prints never
            // interleave.
            lock (socketAccessLock)
            {
                socket.Connect(ipEndpoint);
                socket.Send(data);
                socket.Close();
            }
        }

        public void Dispose()
        {
            // Each print disposes its own socket, so the driver holds nothing to release.
        }
    }
}
