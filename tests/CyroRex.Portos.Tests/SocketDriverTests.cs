/*
 * Checks that one SocketDriver can print two documents in turn to a loopback TCP listener, with
 * each print arriving on its own accepted connection.
 */
using System.Net;
using System.Net.Sockets;
using System.Text;
using CyroRex.mPOS.OrderManagement.Endpoints.Generic.DocumentBuilders;
using CyroRex.mPOS.OrderManagement.Endpoints.Generic.PrinterDrivers;
using Xunit;

namespace CyroRex.Portos.Tests
{
    public class SocketDriverTests
    {
        [Fact]
        public async Task One_socket_driver_prints_one_document_after_another()
        {
            // Port 0 lets the system pick a free port, and the driver is then built from the port
            // the listener actually bound.
            var printer = new TcpListener(IPAddress.Loopback, 0);
            printer.Start();
            using var driver = new SocketDriver(IPAddress.Loopback, ((IPEndPoint)printer.LocalEndpoint).Port);

            foreach (var text in new[] { "first", "second" })
            {
                driver.Print(new Document(new MemoryStream(Encoding.ASCII.GetBytes(text)), text, 1));
                using var connection = await printer.AcceptTcpClientAsync();
                // ReadToEndAsync only completes when the sending side closes, so each print must
                // end its connection.
                Assert.Equal(text, await new StreamReader(connection.GetStream()).ReadToEndAsync());
            }

            printer.Stop();
        }
    }
}
