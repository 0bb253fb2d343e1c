using System.Net;
using System.Net.Sockets;
using System.Text;
using CyroRex.Portos.API.Core.Models;
using CyroRex.Portos.POS.Modules.Api.Configuration;
using CyroRex.Portos.POS.Modules.Api.Services;
using Microsoft.Extensions.Logging.Abstractions;
using Xunit;

namespace PortosPOS.Tests;

public sealed class PortosClientSetupTests
{
    private sealed class ApiSettings : IApiModuleSettings, INotificationSettings
    {
        public string ServerUrl { get; init; } = "";

        public string DeviceName => "P01";

        public INotificationSettings Notifications => this;

        public bool Enabled => false;
    }

    [Fact]
    public async Task Client_made_from_the_settings_signs_in_at_the_configured_server()
    {
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        var port = ((IPEndPoint)listener.LocalEndpoint).Port;
        var settings = new ApiSettings { ServerUrl = $"http://127.0.0.1:{port}/" };

        var options = PortosClientFactory.CreateOptions(settings, NullLoggerFactory.Instance);
        Assert.Equal(settings.ServerUrl, options.Api.ServerUrl);
        Assert.False(options.Notifications.Enabled);

        using var client = PortosClientFactory.Create(settings, NullLoggerFactory.Instance);
        using var credentials = new UserCredentials { UserName = "1234", DeviceName = settings.DeviceName };
        credentials.SetPassword("0000");
        var signIn = client.Auth.SignInAsync(credentials, CancellationToken.None);

        using var connection = await listener.AcceptTcpClientAsync();
        var stream = connection.GetStream();
        var request = await ReadRequestAsync(stream);
        const string body = """{"tokenId":"token","refreshToken":"refresh","user":{"id":"u1","userName":"1234","name":"Jana","device":{"name":"P01","envName":"CashRegister"}}}""";
        var response = $"HTTP/1.1 200 OK\r\nContent-Type: application/json\r\nContent-Length: {Encoding.UTF8.GetByteCount(body)}\r\nConnection: close\r\n\r\n{body}";
        await stream.WriteAsync(Encoding.UTF8.GetBytes(response));

        var result = await signIn;
        listener.Stop();

        Assert.StartsWith("POST /api/v2/auth ", request);
        Assert.Contains("\"UserName\":\"1234\"", request, StringComparison.OrdinalIgnoreCase);
        Assert.Equal("token", result.TokenId);
        Assert.Equal("Jana", result.User.Name);
    }

    private static async Task<string> ReadRequestAsync(NetworkStream stream)
    {
        var buffer = new byte[8192];
        var text = new StringBuilder();
        while (true)
        {
            var read = await stream.ReadAsync(buffer);
            text.Append(Encoding.UTF8.GetString(buffer, 0, read));
            var request = text.ToString();
            var headersEnd = request.IndexOf("\r\n\r\n", StringComparison.Ordinal);
            if (headersEnd >= 0)
            {
                var lengthLine = request.Split("\r\n").FirstOrDefault(l => l.StartsWith("Content-Length:", StringComparison.OrdinalIgnoreCase));
                var length = lengthLine is null ? 0 : int.Parse(lengthLine.Split(':')[1].Trim());
                if (Encoding.UTF8.GetByteCount(request) - headersEnd - 4 >= length || read == 0)
                {
                    return request;
                }
            }
        }
    }
}
