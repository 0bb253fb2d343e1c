/*
 * Hosts the AccessToken authentication scheme in an in-memory test server and checks its outcome
 * through a ping endpoint that reports the result as text. Each test builds a fresh app with
 * StartAsync. It sends requests that carry or lack the tunnel headers, with a token in the header
 * or the query, and compares the reported text. The last test needs no server and reads subdomain
 * and proxy timeout values from a principal's claims.
 */
using System.Net;
using System.Net.Http;
using System.Security.Claims;
using CyroRex.Expose.Net.AspNetCore;
using CyroRex.Expose.Net.AspNetCore.Authentication;
using CyroRex.Expose.Net.Security;
using Microsoft.AspNetCore.Authentication;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.TestHost;
using Microsoft.Extensions.DependencyInjection;
using Xunit;

namespace CyroRex.Expose.Net.Tests;

public class AccessTokenAuthenticationHandlerTests
{
    private const string Token = "a-long-access-token";

    private static async Task<HttpClient> StartAsync()
    {
        var builder = WebApplication.CreateBuilder();
        builder.WebHost.UseTestServer();
        // Forwarded hosts are checked against this server's host: demo.localhost passes and
        // evil.example fails with a host mismatch.
        builder.Services.Configure<ExposeShareOptions>(o => o.Server = new ExposeServer(new Uri("http://localhost:5380")));
        // The handler reads the unnamed options, as the host configures them.
        builder.Services.Configure<AccessTokenAuthenticationOptions>(o => o.AccessToken = Token);
        builder.Services.AddAuthentication()
            .AddScheme<AccessTokenAuthenticationOptions, AccessTokenAuthenticationHandler>("AccessToken", null);

        var app = builder.Build();
        // Turns the authentication result into "none" when the scheme gave no result, "ok:" plus
        // whether the principal holds the expose role, or "fail:" plus the failure message.
        app.MapGet("/api/ping", async (HttpContext context) =>
        {
            var result = await context.AuthenticateAsync("AccessToken");
            if (result.None) return "none";
            return result.Succeeded
                ? "ok:" + result.Principal!.IsInRole(Constants.ExposeRoleName)
                : "fail:" + result.Failure!.Message;
        });
        await app.StartAsync();
        return app.GetTestClient();
    }

    [Theory]
    [InlineData("demo.localhost", Token, null, "ok:True")]
    [InlineData("demo.localhost", null, Token, "ok:True")]
    [InlineData("demo.localhost", "wrong", null, "fail:Access token is not valid")]
    [InlineData("demo.localhost", null, null, "fail:Access token was not found")]
    [InlineData("evil.example", Token, null, "fail:Host mismatch")]
    public async Task Tunnelled_requests_need_the_configured_token_and_the_server_host(string forwardedHost, string? headerToken, string? queryToken, string expected)
    {
        var client = await StartAsync();
        // The token can come as an access_token query parameter instead of the x-access-token
        // header.
        var request = new HttpRequestMessage(HttpMethod.Get, "/api/ping" + (queryToken is null ? "" : "?access_token=" + queryToken));
        // Together these headers mark the request as having come through the tunnel; the next test
        // shows that without them the scheme gives no result.
        request.Headers.Add("x-expose-request-id", "00001-6f2c1c1e-6d0b-4a59-9a57-8d2bd0d0c001");
        request.Headers.Add("x-exposed-by", "CyroRex.Expose.Net/1.0.0 1.1");
        request.Headers.Add("x-forwarded-host", forwardedHost);
        if (headerToken is not null) request.Headers.Add("x-access-token", headerToken);

        Assert.Equal(expected, await client.SendAsync(request).Result.Content.ReadAsStringAsync());
    }

    [Fact]
    public async Task Requests_that_did_not_come_through_the_tunnel_are_left_to_other_schemes()
    {
        var client = await StartAsync();
        var request = new HttpRequestMessage(HttpMethod.Get, "/api/ping");
        // A valid token without the tunnel headers yields no result rather than a failure.
        request.Headers.Add("x-access-token", Token);

        Assert.Equal("none", await (await client.SendAsync(request)).Content.ReadAsStringAsync());
    }

    [Fact]
    public void A_user_s_subdomain_and_proxy_timeouts_are_read_from_their_own_claims()
    {
        var subdomainId = Guid.NewGuid();
        var user = new ClaimsPrincipal(new ClaimsIdentity(
        [
            new Claim(ExposeClaimTypes.SubdomainIdentifier, subdomainId.ToString()),
            new Claim(ExposeClaimTypes.ProxyClientConnectionTimeout, "00:00:30"),
            new Claim(ExposeClaimTypes.ProxyEndpointConnectionTimeout, "00:01:00"),
        ], "test"));

        Assert.Equal([subdomainId], user.FindSubdomainIds());
        // Timeout claims hold TimeSpan text, so "00:00:30" reads as 30 seconds.
        Assert.Equal(TimeSpan.FromSeconds(30), user.ProxyClientConnectionTimeout());
        Assert.Equal(TimeSpan.FromMinutes(1), user.ProxyEndpointConnectionTimeout());
    }
}
