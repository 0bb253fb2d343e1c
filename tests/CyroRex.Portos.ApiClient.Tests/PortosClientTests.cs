using CyroRex.Portos.API.Core.Models;
using CyroRex.Portos.ApiClient;
using CyroRex.Portos.ApiClient.Exceptions;
using CyroRex.Portos.Notifications.Client;
using CyroRex.Portos.Notifications.Client.Transports;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Xunit;

namespace CyroRex.Portos.ApiClient.Tests
{
    public class PortosClientTests
    {
        [Fact]
        public async Task ExpiredAccessTokenIsRefreshedAndTheRequestRetried()
        {
            var seenTokens = new List<string>();
            var builder = WebApplication.CreateSlimBuilder();
            builder.WebHost.UseUrls("http://127.0.0.1:0");
            await using var app = builder.Build();
            app.MapPost("/api/v2/auth", () => Results.Text(
                "{\"TokenId\":\"t1\",\"RefreshToken\":\"r1\",\"User\":{\"UserName\":\"jana\",\"Device\":{\"Name\":\"P01\"}}}", "application/json"));
            // Refresh accepts only the refresh token r1, answering with t2 and r2. Anything else
            // is a 400, so only one refresh can succeed.
            app.MapPost("/api/auth/refresh", async (HttpRequest request) =>
            {
                var body = await new StreamReader(request.Body).ReadToEndAsync();
                return body.Contains("r1")
                    ? Results.Text("{\"TokenId\":\"t2\",\"RefreshToken\":\"r2\"}", "application/json")
                    : Results.Text("{\"title\":\"Invalid refresh token.\",\"status\":400}", "application/problem+json", statusCode: 400);
            });
            // The profile answers only for t2. Any other token gets a 401 with Token-Expired:
            // true, which the client is expected to answer by refreshing and retrying.
            app.MapGet("/api/v2/auth", (HttpContext context) =>
            {
                var token = context.Request.Headers["X-Access-Token"].ToString();
                seenTokens.Add(token);
                if (token == "t2")
                    return Results.Text("{\"UserName\":\"jana\"}", "application/json");

                context.Response.Headers["Token-Expired"] = "true";
                return Results.Text("{\"title\":\"Token expired.\",\"status\":401}", "application/problem+json", statusCode: 401);
            });
            await app.StartAsync();

            using var client = new PortosClient(new PortosClientOptions { Api = { ServerUrl = app.Urls.First() } });
            await client.Auth.SignInAsync(UserCredentials.Create("jana", "secret", "P01"), CancellationToken.None);
            var profile = await client.Auth.GetProfileAsync(CancellationToken.None);

            Assert.Equal("jana", profile.UserName);
            // Exactly one call with t1 and one retry with t2, so there are no extra refreshes or
            // retries.
            Assert.Equal(new[] { "t1", "t2" }, seenTokens);
        }

        [Fact]
        public async Task ServerOutOfReachFailsWithARequestError()
        {
            // Nothing is expected to listen on loopback port 9, so the connection fails before any
            // response arrives.
            using var client = new PortosClient(new PortosClientOptions { Api = { ServerUrl = "http://127.0.0.1:9" } });

            var error = await Assert.ThrowsAsync<ApiRequestException>(
                () => client.Auth.SignInAsync(UserCredentials.Create("jana", "secret", "P01"), CancellationToken.None));
            // A transport failure keeps the HttpRequestException as the inner exception. Failures
            // the server answered become ApiResponseException instead.
            Assert.IsType<HttpRequestException>(error.InnerException);
        }

        [Fact]
        public void DisposingTheClientDisposesTheNotificationTransport()
        {
            var transport = new DisposeRecordingTransport();
            var options = new PortosClientOptions { Api = { ServerUrl = "http://127.0.0.1:9" } };
            options.Notifications.Transport.Use(transport);
            var client = new PortosClient(options);
            // The property is read only for its side effect: it brings the notification client,
            // and with it the transport, into use before Dispose.
            _ = client.Notifications;

            client.Dispose();

            Assert.True(transport.Disposed);
        }

        /// <summary>
        /// The explicit IDisposable.Dispose records the call the client makes through the
        /// interface.
        /// </summary>
        private sealed class DisposeRecordingTransport : NoOpNotificationClientTransport, INotificationClientTransport
        {
            public bool Disposed { get; private set; }

            void IDisposable.Dispose() => Disposed = true;
        }
    }
}
