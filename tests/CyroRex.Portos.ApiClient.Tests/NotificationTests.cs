using CyroRex.Portos.ApiClient;
using CyroRex.Portos.Core.Events;
using CyroRex.Portos.Core.Models;
using CyroRex.Portos.Core.Models.Security;
using CyroRex.Portos.Notifications;
using CyroRex.Portos.Notifications.AspNetCoreSignalR.Converters;
using CyroRex.Portos.Notifications.Client;
using CyroRex.Portos.Notifications.Client.Transports;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.SignalR;
using Microsoft.Extensions.DependencyInjection;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Xunit;

namespace CyroRex.Portos.ApiClient.Tests
{
    public class NotificationTests
    {
        /// <summary>
        /// Answers a subscription with a resource change in the wire form the API server's main hub sends (108's DTOs).
        /// </summary>
        public sealed class MainHub : Hub
        {
            /// <summary>
            /// Echoes the requested event name and the first resource name, so the event matches
            /// the subscription. The test expects "a":2 to read as Updated and the "_v" and "v"
            /// values of 3 as the version.
            /// </summary>
            public Task Subscribe(JObject request) => Clients.Caller.SendAsync("OnEvent", JObject.Parse(
                "{\"e\":\"" + request["e"] + "\",\"s\":null,\"ca\":\"2026-01-05T10:00:00Z\",\"p\":{\"u\":{\"u\":\"jana\",\"d\":\"P01\"},\"n\":\"" + request["r"]![0]!["n"] + "\",\"a\":2," +
                "\"i\":[{\"i\":\"Drinks\",\"n\":\"articleCategories\",\"v\":3}],\"r\":[{\"Label\":\"Drinks\",\"Description\":\"Cold\",\"_v\":3}]}}"));
        }

        [Fact]
        public async Task ResourceChangeSentByTheMainHubReachesTheSubscriberAsTypedNotification()
        {
            var builder = WebApplication.CreateSlimBuilder();
            builder.WebHost.UseUrls("http://127.0.0.1:0");
            // The hub sends JObject arguments, which are written as plain JSON objects only by the
            // Newtonsoft protocol.
            builder.Services.AddSignalR().AddNewtonsoftJsonProtocol();
            await using var app = builder.Build();
            app.MapHub<MainHub>("/signalr/v1/mainHub");
            await app.StartAsync();

            using var client = new PortosClient(new PortosClientOptions { Api = { ServerUrl = app.Urls.First() }, Notifications = { Enabled = true } });
            var notifications = client.GetNotificationClient();
            await notifications.ConnectAsync(CancellationToken.None);
            var received = new TaskCompletionSource<ResourceChangedNotification<ArticleCategory>>();
            var request = new ResourceChangedNotificationEventSubscriptionRequestBuilder().AddResource("articleCategories", ResourceChangeAction.Updated).Build();
            // TrySetResult does not throw if the event arrives more than once.
            await notifications.SubscribeResourceChangedAsync<ArticleCategory>(request, n => received.TrySetResult(n), CancellationToken.None);

            // The bounded wait fails the test after 10 seconds instead of hanging when no event
            // arrives.
            var notification = await received.Task.WaitAsync(TimeSpan.FromSeconds(10));
            Assert.Equal(ResourceChangeAction.Updated, notification.Payload.ResourceAction);
            Assert.Equal("jana", notification.Payload.User.UserName);
            Assert.Equal(new ResourceInfo("articleCategories", "Drinks", 3), notification.Payload.ResourceInfo!.Single());
            Assert.Equal("Cold", notification.Payload.Resources.Single().Description);
        }

        /// <summary>
        /// Serialises in the hub's wire form through NotificationJsonConverter, not the default
        /// property layout.
        /// </summary>
        private static readonly JsonSerializerSettings HubSettings = new() { Converters = { NotificationJsonConverter.Instance } };

        [Fact]
        public void NotificationWithoutPayloadIsWrittenWithNullPayload()
        {
            // An empty payload must be written as "p":null, not as an empty object.
            var json = JsonConvert.SerializeObject(new Notification("e", NotificationSender.System, DateTime.UtcNow, null, null, new NotificationPayload()), HubSettings);

            Assert.Contains("\"p\":null", json);
        }

        [Fact]
        public void SenderWithoutUserOrConnectionIdRoundTrips()
        {
            // One sender has just a connection id and the other just a user. Each must come back
            // equal after a write and a read.
            foreach (var sender in new[] { new NotificationSender("c1"), new NotificationSender(new UserIdentity("jana", "orders", "P01")) })
            {
                var json = JsonConvert.SerializeObject(new Notification("e", sender, DateTime.UtcNow, null, null, NotificationPayload.FromValue(1)), HubSettings);

                Assert.Equal(sender, JsonConvert.DeserializeObject<Notification>(json, HubSettings)!.Sender);
            }
        }

        /// <summary>
        /// A transport that never connects. It re-implements the interface so its OnClosed keeps
        /// the handler, and the test can raise a connection loss itself.
        /// </summary>
        private sealed class UnreachableTransport : NoOpNotificationClientTransport, INotificationClientTransport
        {
            public Func<Exception?, Task>? Closed;
            IDisposable INotificationClientTransport.OnClosed(Func<Exception?, Task> handler) { Closed = handler; return this; }
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public async Task DisconnectOrDisposeStopsAnEndlessReconnect(bool dispose)
        {
            var transport = new UnreachableTransport();
            // With ReconnectAttempts -1 and Reconnect on, the test expects retries without a
            // limit.
            var client = new NotificationClient(new NotificationClientOptions { Transport = transport, ReconnectAttempts = -1 }) { Reconnect = true };
            // Raising the close starts the reconnect loop. The returned task must end once
            // disconnect or dispose stops that loop.
            var reconnect = transport.Closed!(new HttpRequestException("lost"));

            if (dispose)
                client.Dispose();
            else
                await client.DisconnectAsync(CancellationToken.None).WaitAsync(TimeSpan.FromSeconds(5));

            // This wait times out if the reconnect loop was not stopped.
            await reconnect.WaitAsync(TimeSpan.FromSeconds(5));
            Assert.Equal(ConnectionState.Disconnected, client.ConnectionState);
        }
    }
}
