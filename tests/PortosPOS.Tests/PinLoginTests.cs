using System.Net;
using System.Net.Sockets;
using System.Text;
using CyroRex.Common.Helpers;
using CyroRex.Portos.Core.Models.Security;
using CyroRex.PrismWpfApp.Abstractions.Configuration;
using CyroRex.PrismWpfApp.Modules.PortosApi;
using CyroRex.PrismWpfApp.Modules.PortosApi.Abstractions.Authentication;
using CyroRex.PrismWpfApp.Shell.Configuration;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Logging.Abstractions;
using Prism.Events;
using Prism.Ioc;
using Prism.Unity;
using Xunit;

namespace PortosPOS.Tests;

public sealed class PinLoginTests : IDisposable
{
    private readonly string directory = Path.Combine(Path.GetTempPath(), "portospos-tests-" + Guid.NewGuid().ToString("N"));

    public void Dispose()
    {
        if (Directory.Exists(directory))
        {
            Directory.Delete(directory, recursive: true);
        }
    }

    [Fact]
    public async Task Pin_login_signs_the_user_in_at_the_server_and_device_the_settings_name()
    {
        // Port 0 lets the system pick a free port. The chosen port is read back and written into
        // ServerUrl.
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        var port = ((IPEndPoint)listener.LocalEndpoint).Port;
        Directory.CreateDirectory(directory);
        File.WriteAllText(Path.Combine(directory, "appsettings.json"),
            "{ \"Modules\": { \"Api\": { \"ServerUrl\": \"http://127.0.0.1:" + port + "/\", \"DeviceName\": \"P07\", \"Notifications\": { \"Enabled\": false } } } }");
        using var settings = AppSettings.Load(Path.Combine(directory, "appsettings.json"));

        var container = new UnityContainerExtension();
        container.RegisterInstance<IReadOnlyAppSettings>(settings);
        container.RegisterInstance<ILoggerFactory>(NullLoggerFactory.Instance);
        container.RegisterSingleton<IEventAggregator, EventAggregator>();
        new ApiModule().RegisterTypes(container);
        var authManager = container.Resolve<IAuthManager>();
        IPortosPrincipal? changedTo = null;
        using var userChangedToken = authManager.GetUserChangedToken(user => changedTo = user);

        using var credentials = new AuthCredentials("1234", SecureStringHelper.ToSecureString("0000"));
        // Not awaited yet, because the sign-in cannot finish until the listener below answers it.
        var signIn = authManager.SignInAsync(credentials, CancellationToken.None);

        // Time limits make a missing request fail the test instead of hanging it.
        using var connection = await listener.AcceptTcpClientAsync().WaitAsync(TimeSpan.FromSeconds(10));
        var stream = connection.GetStream();
        var request = await ReadRequestAsync(stream).WaitAsync(TimeSpan.FromSeconds(10));
        const string body = """{"tokenId":"token","refreshToken":"refresh","user":{"id":"u1","userName":"1234","name":"Jana","device":{"name":"P07","envName":"CashRegister"}}}""";
        await stream.WriteAsync(Encoding.UTF8.GetBytes(
            $"HTTP/1.1 200 OK\r\nContent-Type: application/json\r\nContent-Length: {Encoding.UTF8.GetByteCount(body)}\r\nConnection: close\r\n\r\n{body}"));
        var principal = await signIn.WaitAsync(TimeSpan.FromSeconds(10));
        listener.Stop();

        // The trailing space pins the path to exactly /api/v2/auth.
        Assert.StartsWith("POST /api/v2/auth ", request);
        Assert.Contains("\"1234\"", request);
        // The device name from the settings, P07, must be sent with the user's code.
        Assert.Contains("\"P07\"", request);
        Assert.True(principal!.Identity.IsAuthenticated);
        Assert.Equal("1234", principal.Identity.UserName);
        Assert.Same(principal, authManager.User);
        Assert.Same(principal, changedTo);
    }

    /// <summary>
    /// Reads until the headers have ended and Content-Length body bytes have arrived, or until the
    /// peer stops sending.
    /// </summary>
    private static async Task<string> ReadRequestAsync(NetworkStream stream)
    {
        var buffer = new byte[8192];
        var received = new List<byte>();
        while (true)
        {
            var read = await stream.ReadAsync(buffer);
            received.AddRange(buffer.AsSpan(0, read).ToArray());
            var request = Encoding.UTF8.GetString(received.ToArray());
            var headersEnd = request.IndexOf("\r\n\r\n", StringComparison.Ordinal);
            if (headersEnd >= 0)
            {
                var lengthLine = request.Split("\r\n").FirstOrDefault(l => l.StartsWith("Content-Length:", StringComparison.OrdinalIgnoreCase));
                // Without a Content-Length header, no body is expected.
                var length = lengthLine is null ? 0 : int.Parse(lengthLine.Split(':')[1].Trim());
                // Header length is counted in UTF-8 bytes, since the body can hold multi-byte
                // characters. A read of 0 means the peer closed, so whatever came is returned.
                if (received.Count - Encoding.UTF8.GetByteCount(request[..(headersEnd + 4)]) >= length || read == 0)
                {
                    return request;
                }
            }
        }
    }
}
