using CyroRex.Expose.Net.Proxy;
using CyroRex.Expose.Net.Routing;
using CyroRex.Expose.Net.Subdomains;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Logging.Abstractions;
using Xunit;

namespace CyroRex.Expose.Net.Tests;

public class ExposeClientTests
{
    [Fact]
    public async Task A_long_polling_proxy_ends_normally_when_the_server_announces_it_closes_the_connection()
    {
        var builder = WebApplication.CreateBuilder();
        builder.WebHost.UseUrls("http://127.0.0.1:0");
        await using var server = builder.Build();
        server.MapGet("/api/v1.0/proxy", async (HttpContext context) =>
        {
            // Each message is one newline-terminated JSON line, and "cc" announces that the server
            // closes the connection.
            await context.Response.WriteAsync("{\"Name\":\"cc\",\"Payload\":{\"Reason\":1,\"Timeout\":\"00:01:00\"}}\n");
            await context.Response.Body.FlushAsync();
            // The response stays open until the client aborts it, so the call can only return
            // because the client acts on "cc".
            await Task.Delay(Timeout.Infinite, context.RequestAborted);
        });
        await server.StartAsync();

        var options = new ExposeClientOptions
        {
            ServerUrl = new Uri(server.Urls.First()),
            CultureInfoName = "sk-SK",
            Credentials = new ApiCredentials("0123456789abcdef", "fedcba9876543210fedcba9876543210"),
        };
        await using var client = new ExposeClient(options, new ExposeRouter(new ExposeRouterOptions()), NullLoggerFactory.Instance);
        var request = new AuthenticateRequestDto
        {
            SharedUrl = new Uri("http://127.0.0.1:5000"),
            Subdomains = new() { SubdomainName.FromString("demo") },
            DeviceId = new DeviceId("device-1"),
        };

        // The "cc" message makes the client close the stream; the call then returns instead of throwing.
        using var timeout = new CancellationTokenSource(TimeSpan.FromSeconds(20));
        // If "cc" were ignored, the 20-second token would cancel the call and the test would fail
        // with an exception.
        await client.CreateProxyAsync(request, timeout.Token);
    }
}
