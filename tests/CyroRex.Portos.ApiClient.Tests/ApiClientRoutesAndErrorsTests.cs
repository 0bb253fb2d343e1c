using CyroRex.Portos.API.Core.Models;
using CyroRex.Portos.ApiClient;
using CyroRex.Portos.ApiClient.Exceptions;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Xunit;

namespace CyroRex.Portos.ApiClient.Tests
{
    public class ApiClientRoutesAndErrorsTests
    {
        /// <summary>
        /// Starts a slim host on loopback port 0, so the system picks a free port. The host answers
        /// sign-in with tokens t1 and r1, maps the test's routes and signs in. The caller disposes
        /// both the app and the client.
        /// </summary>
        private static async Task<(WebApplication App, PortosClient Client)> StartSignedInAsync(Action<WebApplication> map)
        {
            var builder = WebApplication.CreateSlimBuilder();
            builder.WebHost.UseUrls("http://127.0.0.1:0");
            var app = builder.Build();
            app.MapPost("/api/v2/auth", () => Results.Text(
                "{\"TokenId\":\"t1\",\"RefreshToken\":\"r1\",\"User\":{\"UserName\":\"jana\",\"Device\":{\"Name\":\"P01\"}}}", "application/json"));
            map(app);
            await app.StartAsync();

            // After StartAsync, app.Urls holds the bound address with the port that was actually
            // picked, not 0.
            var client = new PortosClient(new PortosClientOptions { Api = { ServerUrl = app.Urls.First() } });
            await client.Auth.SignInAsync(UserCredentials.Create("jana", "secret", "P01"), CancellationToken.None);
            return (app, client);
        }

        [Fact]
        public async Task A_daily_sales_report_is_read_from_its_own_url()
        {
            var (app, client) = await StartSignedInAsync(a =>
                a.MapGet("/api/v2/dailysalesreports/{id}", (string id) => Results.Text("{\"Id\":\"" + id + "\"}", "application/json")));
            await using var _ = app;
            using var __ = client;

            Assert.Equal("r7", (await client.DailySalesReports.GetAsync("r7", CancellationToken.None)).Id);
        }

        [Fact]
        public async Task A_device_is_read_with_the_access_token()
        {
            var (app, client) = await StartSignedInAsync(a =>
                a.MapGet("/api/v2/devices/{id}", (string id, HttpContext context) => context.Request.Headers["X-Access-Token"] == "t1"
                    ? Results.Text("{\"Name\":\"" + id + "\"}", "application/json")
                    : Results.Text("{\"title\":\"Not authenticated.\",\"status\":401}", "application/problem+json", statusCode: 401)));
            await using var _ = app;
            using var __ = client;

            Assert.Equal("P01", (await client.Devices.GetAsync("P01", CancellationToken.None))!.Name);
        }

        [Fact]
        public async Task A_failure_with_an_empty_body_becomes_an_api_error()
        {
            // Only the GET profile route fails, with a bare 404. Sign-in is a POST and still
            // works. A failure with no body to parse must still become ApiResponseException.
            var (app, client) = await StartSignedInAsync(a => a.MapGet("/api/v2/auth", () => Results.StatusCode(404)));
            await using var _ = app;
            using var __ = client;

            await Assert.ThrowsAsync<ApiResponseException>(() => client.Auth.GetProfileAsync(CancellationToken.None));
        }
    }
}
