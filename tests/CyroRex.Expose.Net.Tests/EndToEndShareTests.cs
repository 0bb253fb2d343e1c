using System.Net;
using System.Net.Http;
using CyroRex.Expose.Net.AspNetCore;
using CyroRex.Expose.Net.Routing;
using CyroRex.Expose.Net.Routing.Rules;
using CyroRex.Expose.Net.Subdomains;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Hosting.Server;
using Microsoft.AspNetCore.Hosting.Server.Features;
using Microsoft.Extensions.DependencyInjection;
using Xunit;

namespace CyroRex.Expose.Net.Tests;

/// <summary>
/// A local service shares itself through the tunnel-server stand-in, started in-process on a free
/// loopback port; a caller then reaches it through the stand-in under its subdomain.
/// </summary>
public class EndToEndShareTests
{
    private const string PublicKey = "0123456789abcdef";
    private const string PrivateKey = "fedcba9876543210fedcba9876543210";

    [Theory]
    [InlineData("websocket")]
    [InlineData("longpolling")]
    public async Task A_request_to_the_shared_subdomain_reaches_the_local_service_and_its_answer_comes_back(string transport)
    {
        // Port 0 lets the OS pick a free port, and the real address is then read back from Urls.
        await using var server = ExposeServerStandIn.Program.Build(new[]
        {
            "--urls=http://127.0.0.1:0",
            "--ExposeServer:BaseHost=localhost",
            "--ExposeServer:PublicKey=" + PublicKey,
            "--ExposeServer:PrivateKey=" + PrivateKey,
        });
        await server.StartAsync();
        var serverUrl = new Uri(server.Urls.First());

        var builder = WebApplication.CreateBuilder();
        builder.WebHost.UseUrls("http://127.0.0.1:0");
        builder.Services.AddLocalization();
        builder.Services.AddExposeShare(share =>
        {
            share.Configure(o =>
            {
                o.IsEnabled = true;
                o.CultureInfoName = "sk-SK";
                o.Server = new ExposeServer(serverUrl);
                o.TransportType = ExposeTransportType.Parse(transport);
                o.Credentials = new ApiCredentials(PublicKey, PrivateKey);
                // "demo" must match the subdomain in the Host header that Request sets.
                o.Subdomains = new[] { SubdomainName.FromString("demo") };
                o.DeviceIdProvider = _ => Task.FromResult<DeviceId?>(new DeviceId("device-1"));
            });
            share.ConfigureRouter(o =>
            {
                // Everything outside /api is denied, so /admin must not reach the local service.
                o.DefaultRouteAction = RouteAction.Deny;
                o.Rules.Add(new AllowExposeRouterRule(new DefaultExposeRouterRequestFilter
                {
                    Uri = new DefaultExposeRouterRequestUriFilter { Path = "^/api(/|$)" },
                }));
            });
        });
        await using var service = builder.Build();
        service.MapPost("/api/echo", async (Microsoft.AspNetCore.Http.HttpRequest request) =>
            "echo:" + await new StreamReader(request.Body).ReadToEndAsync() + ":" + request.Headers["x-expose-request-id"].Count);
        service.MapGet("/api/query", (Microsoft.AspNetCore.Http.HttpRequest request) => request.QueryString.Value);
        service.MapGet("/admin", () => "admin");
        await service.StartAsync();

        using var caller = new HttpClient { BaseAddress = serverUrl };

        // A factory is passed because an HttpRequestMessage cannot be sent twice.
        var answer = await SendUntilTunnelOpenAsync(caller, () => Request(HttpMethod.Post, "/api/echo", "hello", serverUrl));
        // The share's health is read only to explain a failure in the assertion message.
        var health = service.Services.GetRequiredService<CyroRex.Extensions.Diagnostics.HealthChecks.ILocalizedHealthCheckReporter<ExposeShareBackgroundService>>().GetCurrentHealth();
        Assert.True(answer.StatusCode == HttpStatusCode.OK, $"{answer.StatusCode}; share health: {health.Status} {health.Description} {health.Exception}");
        Assert.Equal("echo:hello:1", await answer.Content.ReadAsStringAsync());

        // An encoded '&' stays encoded on its way to the local service.
        var query = await caller.SendAsync(Request(HttpMethod.Get, "/api/query?q=a%26b", null, serverUrl));
        Assert.Equal("?q=a%26b", await query.Content.ReadAsStringAsync());

        var denied = await caller.SendAsync(Request(HttpMethod.Get, "/admin", null, serverUrl));
        // A route denied by the router comes back to the caller as 404.
        Assert.Equal(HttpStatusCode.NotFound, denied.StatusCode);

        await service.StopAsync();
    }

    private static HttpRequestMessage Request(HttpMethod method, string path, string? body, Uri serverUrl)
    {
        var request = new HttpRequestMessage(method, path);
        request.Headers.Host = $"demo.localhost:{serverUrl.Port}";
        if (body is not null) request.Content = new StringContent(body);
        return request;
    }

    /// <summary>
    /// The share connects in the background after the service starts; until then the stand-in
    /// answers 502 (no tunnel for the subdomain).
    /// </summary>
    private static async Task<HttpResponseMessage> SendUntilTunnelOpenAsync(HttpClient client, Func<HttpRequestMessage> request)
    {
        // After 20 seconds the last 502 is returned as it is, so the assertion shows the real
        // status.
        var deadline = DateTime.UtcNow.AddSeconds(20);
        while (true)
        {
            var response = await client.SendAsync(request());
            if (response.StatusCode != HttpStatusCode.BadGateway || DateTime.UtcNow > deadline) return response;
            await Task.Delay(200);
        }
    }
}
