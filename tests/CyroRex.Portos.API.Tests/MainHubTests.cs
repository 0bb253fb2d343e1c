/*
 * Tests the SignalR hub at signalr/v1/mainHub against the in-process server. A connection without
 * a token is refused and one with a SignInAsync token is accepted. The connect log line names
 * user, device and connection id, and error details are hidden when configuration turns them off.
 * A last test checks how the hub protocol's serializer writes a resource change. Some tests derive
 * a second factory with WithWebHostBuilder to swap logging or configuration, and Connection
 * accepts that factory.
 */
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http.Connections;
using Microsoft.AspNetCore.Mvc.Testing;
using Microsoft.AspNetCore.SignalR;
using Microsoft.AspNetCore.SignalR.Client;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using Newtonsoft.Json;
using CyroRex.mPOS.Core.Events;
using CyroRex.mPOS.Core.Interfaces;
using CyroRex.mPOS.Core.Models.Security;
using CyroRex.Portos.API.Core.Models;

namespace CyroRex.Portos.API.Tests;

[Collection("api")]
public class MainHubTests(ApiFixture api)
{
    /// <summary>
    /// Takes both the base address and the handler from the given factory, or else the fixture's,
    /// so the connection reaches that factory's server.
    /// </summary>
    private HubConnection Connection(string accessToken, WebApplicationFactory<Program> factory = null) => new HubConnectionBuilder()
        .WithUrl(new Uri((factory ?? api.Factory).Server.BaseAddress, "signalr/v1/mainHub"), options =>
        {
            // The server runs in-process, so requests go through its handler and not through the
            // network.
            options.HttpMessageHandlerFactory = _ => (factory ?? api.Factory).Server.CreateHandler();
            // Restricted to long polling, which needs nothing beyond ordinary HTTP requests
            // through the handler.
            options.Transports = HttpTransportType.LongPolling;
            // The token is supplied on each request; the anonymous connection passes null.
            options.AccessTokenProvider = () => Task.FromResult(accessToken);
        })
        .Build();

    [Fact]
    public async Task MainHub_connects_a_signed_in_user_and_refuses_an_anonymous_one()
    {
        await using var anonymous = Connection(null);
        // Expects the server to refuse the connection with an HTTP error, surfacing as
        // HttpRequestException.
        await Assert.ThrowsAsync<HttpRequestException>(() => anonymous.StartAsync());

        await using var connection = Connection(await api.SignInAsync());
        await connection.StartAsync();
        Assert.Equal(HubConnectionState.Connected, connection.State);
    }

    private sealed class LogLines : ILoggerProvider, ILogger
    {
        /// <summary>
        /// Shared by every logger this provider hands out. It is locked because log calls can
        /// arrive on other threads while the test polls it.
        /// </summary>
        public readonly List<string> Lines = [];
        /// <summary>
        /// Returns itself for every category, so all categories land in Lines.
        /// </summary>
        public ILogger CreateLogger(string categoryName) => this;
        public IDisposable BeginScope<TState>(TState state) => null;
        public bool IsEnabled(LogLevel logLevel) => true;
        public void Log<TState>(LogLevel logLevel, EventId eventId, TState state, Exception exception, Func<TState, Exception, string> formatter)
        {
            lock (Lines) Lines.Add(formatter(state, exception));
        }
        public void Dispose() { }
    }

    [Fact]
    public async Task MainHub_logs_the_user_and_device_of_a_connecting_client()
    {
        var log = new LogLines();
        // The derived host's only logger provider is log, so the connect line can be found in
        // Lines.
        await using var factory = api.Factory.WithWebHostBuilder(builder => builder.ConfigureServices(services => services.AddSingleton<ILoggerFactory>(new LoggerFactory([log]))));
        await using var connection = Connection(await api.SignInAsync(), factory);
        await connection.StartAsync();

        // The hub logs the connect once the handshake is answered, so the line may come a moment later.
        var line = $"Client 'tester@POS1@{connection.ConnectionId}' connected.";
        // Polls for up to five seconds for the exact text; for example, connection id abc gives
        // "Client 'tester@POS1@abc' connected."
        Assert.True(SpinWait.SpinUntil(() => { lock (log.Lines) return log.Lines.Contains(line); }, TimeSpan.FromSeconds(5)));
    }

    [Fact]
    public async Task MainHub_keeps_the_error_details_from_clients_when_the_settings_turn_them_off()
    {
        var settings = new Dictionary<string, string> { ["Notifications:EnableDetailedErrors"] = "false" };
        await using var factory = api.Factory.WithWebHostBuilder(builder => builder.ConfigureAppConfiguration((_, configuration) => configuration.AddInMemoryCollection(settings)));
        await using var connection = Connection(await api.SignInAsync(), factory);
        await connection.StartAsync();

        // A null argument to Subscribe is expected to fail on the server. With detailed errors
        // off, the client gets only the generic message.
        var error = await Assert.ThrowsAsync<HubException>(() => connection.InvokeAsync("Subscribe", (object)null));

        Assert.Equal("Failed to invoke 'Subscribe' due to an error on the server.", error.Message);
    }

    [Fact]
    public void A_change_of_an_API_key_is_written_by_the_hub_protocol_as_ApiKeyService_raises_it()
    {
        // Uses the serializer settings the host registered for the hub protocol, so the check
        // matches what clients are sent.
        var settings = api.Get<IOptions<NewtonsoftJsonHubProtocolOptions>>().Value.PayloadSerializerSettings;
        var apiKey = new ApiKey("client-1", "secret") { Id = "key-1" };
        // Wraps the key as an updated resource of kind "apiKeys" changed by tester on POS1.
        var payload = new ResourceChangedNotificationPayload(new UserIdentity("tester", "POS1"), ResourceChangeAction.Updated, ResourceInfo.Create("apiKeys", apiKey));

        var json = JsonConvert.SerializeObject(payload, settings);

        Assert.Contains("apiKeys", json);
        Assert.Contains("key-1", json);
    }
}
