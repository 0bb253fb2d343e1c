/*
 * Exposes the SignalR endpoint through which authenticated clients subscribe to, unsubscribe from
 * and raise notifications. Each call becomes a NotificationServerServiceClient, built from the
 * connection id and user, and is forwarded to INotificationServerService. On connect, the hub
 * starts a heartbeat check of the bearer token's validity window and tracks the client plus a user
 * subscription tied to connection abort; on abort, those are removed and disposed. On disconnect,
 * the service drops every subscription of that connection.
 */
using Microsoft.AspNetCore.Authentication;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.SignalR;
using Microsoft.Extensions.Logging;
using CyroRex.mPOS.Core.Interfaces;
using CyroRex.Portos.Notifications.AspNetCoreSignalR.Server.Models;
using CyroRex.Portos.Notifications.Server;
using System;
using System.IdentityModel.Tokens.Jwt;
using System.Threading.Tasks;

namespace CyroRex.Portos.Notifications.AspNetCoreSignalR.Server
{
    /// <summary>
    /// Callers must satisfy the NotificationsUser authorization policy to connect and to call any
    /// hub method.
    /// </summary>
    [Authorize(Policy = "NotificationsUser")]
    public sealed class MainHub : Hub
    {
        /// <summary>
        /// Used only to parse the raw access token read at connect time.
        /// </summary>
        private readonly JwtSecurityTokenHandler jwtSecurityTokenHandler;
        private readonly UserSubscriptions userSubscriptions;
        private readonly INotificationServerService notificationService;
        private readonly ILogger<MainHub> logger;
        private readonly HubClients clients;
        private readonly ISystemClock clock;

        public MainHub(INotificationServerService notificationService, ISystemClock clock, ILogger<MainHub> logger)
        {
            this.notificationService = notificationService ?? throw new ArgumentNullException(nameof(notificationService));
            this.clock = clock ?? throw new ArgumentNullException(nameof(clock));
            this.logger = logger ?? throw new ArgumentNullException(nameof(logger));
            jwtSecurityTokenHandler = new JwtSecurityTokenHandler();
            userSubscriptions = new UserSubscriptions();
            clients = new HubClients();
        }

        #region Methods definitions exposed to connected client 

        /// <summary>
        /// Dispatches on the concrete request type. A null request, or any other subtype, matches
        /// neither pattern and throws ArgumentException back to the caller.
        /// </summary>
        public void Subscribe(NotificationEventSubscriptionRequestBase request)
        {
            if (request is NotificationEventSubscriptionRequest notificationRequest)
            {
                Subscribe(notificationRequest);
                return;
            }

            if (request is ResourceChangedNotificationEventSubscriptionRequest resourceRequest)
            {
                Subscribe(resourceRequest);
                return;
            }

            throw new ArgumentException("Unhandled subscribe request.");
        }

        public void Unsubscribe(NotificationEventSubscriptionRequestBase request)
        {
            if (request is NotificationEventSubscriptionRequest notificationRequest)
            {
                Unsubscribe(notificationRequest);
                return;
            }

            if (request is ResourceChangedNotificationEventSubscriptionRequest resourceRequest)
            {
                Unsubscribe(resourceRequest);
                return;
            }

            throw new ArgumentException("Unhandled unsubscribe request.");
        }

        private void Subscribe(NotificationEventSubscriptionRequest request)
        {
            var client = this.Context.ToNotificationServerServiceClient();
            this.notificationService.Subscribe(client, request);
        }

        private void Subscribe(ResourceChangedNotificationEventSubscriptionRequest request)
        {
            var client = this.Context.ToNotificationServerServiceClient();
            this.notificationService.Subscribe(client, request);
        }

        private void Unsubscribe(NotificationEventSubscriptionRequest request)
        {
            var client = this.Context.ToNotificationServerServiceClient();
            this.notificationService.Unsubscribe(client, request);
        }

        private void Unsubscribe(ResourceChangedNotificationEventSubscriptionRequest request)
        {
            var client = this.Context.ToNotificationServerServiceClient();
            this.notificationService.Unsubscribe(client, request);
        }

        /// <summary>
        /// The connection's abort token is passed as the cancellation token, which ties the raise
        /// to the calling connection's lifetime.
        /// </summary>
        public async Task Raise(NotificationRequestBase request)
        {
            var client = this.Context.ToNotificationServerServiceClient();

            await this.notificationService.RaiseAsync(
                client,
                request,
                this.Context.ConnectionAborted
            );
        }

        #endregion

        #region Event handlers

        public override async Task OnConnectedAsync()
        {
            var client = new HubClient(this.Context);

            // This runs before the client is tracked. A missing heartbeat feature, a missing HTTP
            // context or an unreadable token throws here, and the client is then never added to
            // the collections.
            await this.Context.WatchJwtSecurityTokenExpiration(this.clock, this.jwtSecurityTokenHandler, "access_token");

            // The abort callback and the user subscription are keyed by the client's user id,
            // which OnConnectionAborted uses to find them again.
            var watch = client.OnConnectionAborted(this.OnConnectionAborted);
            var userSubscription = new UserSubscription(client.UserId, watch);

            this.clients.Add(client);
            this.userSubscriptions.Add(userSubscription);

            // Identity may be null, in which case the user id is logged as null.
            this.logger.LogInformation("Client '{userId}@{connectionId}' connected.", client.Identity?.GetUserId(), this.Context.ConnectionId);

            await base.OnConnectedAsync();
        }

        private void OnConnectionAborted(HubClient client)
        {
            // The lookup uses the user id alone and takes the first match. When no match is found,
            // userSubscription is null and the null-conditional call skips disposal.
            this.userSubscriptions.TryRemoveFirstWhere(client.UserId, out var userSubscription);
            userSubscription?.Dispose();

            this.clients.Remove(client);
        }

        public override Task OnDisconnectedAsync(Exception exception)
        {
            var client = this.Context.ToNotificationServerServiceClient();

            // Removes every subscription the notification service holds for this connection,
            // whatever the reason for disconnecting.
            this.notificationService.Unsubscribe(client);

            return base.OnDisconnectedAsync(exception);
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);

            if(disposing)
            {
                // On explicit disposal only, every user subscription held by this hub instance is
                // removed and disposed.
                var userSubscriptionsRemoved = this.userSubscriptions.RemoveAll();

                foreach(var userSubscription in userSubscriptionsRemoved)
                {
                    userSubscription.Dispose();
                }
            }
        }

        #endregion
    }
}
