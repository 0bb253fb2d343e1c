/*
 * Keeps one server-side resource-changed subscription alive on the Portos notification client and
 * fans incoming notifications out to local subscriptions registered through Subscribe<TModel>.
 * SubscribeAsync connects the client, hooks its events and subscribes. After that, every client
 * connection-state change re-runs EnsureSubscribed, which drops a stale token when the client is
 * down and retries subscribing every three seconds while it is up. An AsyncLock serialises
 * EnsureSubscribed and UnsubscribeAsync. ConnectionState combines the client state with whether a
 * token is held, and raises ConnectionStateChanged only when the value actually changes.
 */
using Microsoft.Extensions.Logging;
using CyroRex.Portos.ApiClient;
using CyroRex.Portos.Core.Models;
using CyroRex.Portos.Notifications;
using CyroRex.Portos.Notifications.Client;
using CyroRex.Portos.POS.Modules.Api.Services;
using Nito.AsyncEx;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace CyroRex.PrismWpfApp.Modules.PortosApi.Services.Notifications;

internal sealed class ResourceNotificationService : IResourceNotificationSubscriber, IResourceNotificationClient
{
    private ConnectionState connectionState;
    private ConnectionState notificationsClientConnectedState;
    private INotificationEventSubscriptionToken? resourceChangedNotificationsSubscriptionToken;
    private readonly AsyncLock notificationsSubscribeLock;
    /// <summary>
    /// Local handlers live here, separately from the single server subscription. Registering or
    /// removing one never touches the server subscription.
    /// </summary>
    private readonly ResourceChangedSubscriptionContextCollection resourceChangedSubscriptionContexts;
    /// <summary>
    /// Built once from the module options and reused for every subscription attempt, including
    /// retries after reconnects.
    /// </summary>
    private readonly ResourceChangedNotificationEventSubscriptionRequest resourceChangedSubscriptionRequest;
    private readonly TimeSpan subscriptionRetryInterval;
    private readonly ILogger logger;
    private readonly IPortosClient client;

    public event EventHandler<ConnectionState>? ConnectionStateChanged;

    public ResourceNotificationService(IPortosClient client, ILoggerFactory loggerFactory)
    {
        this.logger = loggerFactory.CreateLogger<ResourceNotificationService>();
        this.client = client ?? throw new ArgumentNullException(nameof(client));
        this.connectionState = ConnectionState.Disconnected;
        this.resourceChangedSubscriptionRequest = ApiModule.Options.NotificationEventSubscriptionRequestBuilder.Build();
        this.subscriptionRetryInterval = TimeSpan.FromSeconds(3);
        this.resourceChangedSubscriptionContexts = new();
        this.notificationsSubscribeLock = new();
    }

    /// <summary>
    /// Mirrors the client's state as last reported by its event. A change re-derives the public
    /// ConnectionState.
    /// </summary>
    private ConnectionState NotificationsClientConnectionState
    {
        get => notificationsClientConnectedState;
        
        set
        {
            if (notificationsClientConnectedState != value)
            {
                notificationsClientConnectedState = value;
                RefreshConnectionState();
            }
        }
    }

    /// <summary>
    /// Setting or clearing the token also re-derives ConnectionState, so gaining or losing the
    /// subscription is visible to listeners.
    /// </summary>
    private INotificationEventSubscriptionToken? ResourceChangedNotificationsSubscriptionToken
    {
        get => resourceChangedNotificationsSubscriptionToken;

        set
        {
            if (resourceChangedNotificationsSubscriptionToken != value)
            {
                resourceChangedNotificationsSubscriptionToken = value;
                RefreshConnectionState();
            }
        }
    }

    /// <summary>
    /// When the client is not Connected, its state is used as is. When it is Connected, the result
    /// is Connected only if a token is held, otherwise Connecting. For example, a client that is
    /// Connected but still has no token reports Connecting.
    /// </summary>
    private void RefreshConnectionState()
    {
        var newState = NotificationsClientConnectionState;
        if (newState != ConnectionState.Connected)
        {
            ConnectionState = newState;
            return;
        }

        ConnectionState = ResourceChangedNotificationsSubscriptionToken != null
            ? ConnectionState.Connected
            : ConnectionState.Connecting;
    }

    public ConnectionState ConnectionState
    {
        get => connectionState;
        
        // Listeners are notified only on real transitions, so repeated recomputations do not raise
        // duplicate events.
        private set
        {
            if (connectionState != value)
            {
                connectionState = value;
                ConnectionStateChanged?.Invoke(this, value);
            }
        }
    }

    public async Task SubscribeAsync(CancellationToken cancellationToken)
    {
        // When notifications are disabled, nothing is hooked or connected, and UnsubscribeAsync
        // makes the same check.
        var notificationClient = client.GetNotificationClient();
        if (!notificationClient.Enabled)
        {
            return;
        }

        // Handlers are attached before connecting, so the state changes raised by ConnectAsync
        // already reach NotificationClientConnectionStateChanged.
        notificationClient.ConnectionStateChanged += NotificationClientConnectionStateChanged;
        notificationClient.Error += NotificationClient_Error;

        logger.LogDebug("Opening notifications connection.");
        await notificationClient.ConnectAsync(CancellationToken.None).ConfigureAwait(false);

        await this.EnsureSubscribed(notificationClient, CancellationToken.None).ConfigureAwait(false);
    }

    private async Task EnsureSubscribed(PortosNotificationClient notificationClient, CancellationToken cancellationToken)
    {
        // The lock keeps the state-change handler's fire-and-forget calls, SubscribeAsync and
        // UnsubscribeAsync from subscribing or dropping the token concurrently.
        using var _ = await notificationsSubscribeLock.LockAsync(cancellationToken).ConfigureAwait(false);

        logger.LogDebug("Ensuring resource changed notification subscription ...");

        var isClientConnected = notificationClient.ConnectionState == ConnectionState.Connected;

        // A token held while the client is connected is kept. A token held while the client is
        // disconnected is discarded, because it belongs to the lost connection.
        if (ResourceChangedNotificationsSubscriptionToken is not null)
        {
            if (isClientConnected)
            {
                logger.LogDebug("Notifications connection is opened and subscription token is already instantiated. Terminating.");
                return;
            }

            logger.LogDebug("Notifications connection not is opened, dropping subscription token.");
            ResourceChangedNotificationsSubscriptionToken = null;
        }

        // The loop is skipped entirely while the client is not Connected. A later transition to
        // Connected runs this method again through the state-change handler.
        while (notificationClient.ConnectionState == ConnectionState.Connected)
        {
            try
            {
                logger.LogDebug("Subscribing to resource changed notification.");
                ResourceChangedNotificationsSubscriptionToken = await notificationClient
                    .SubscribeResourceChangedAsync(resourceChangedSubscriptionRequest, resourceChangedSubscriptionContexts.Invoke, cancellationToken)
                    .ConfigureAwait(true);

                logger.LogDebug("Subscribing to resource changed notification completed.");

                break;
            }
            catch (Exception ex)
            {
                logger.LogError(ex, "Resource changed notification subscription attempt failed.");
                // Retries wait only while the client is still connected. If it has dropped, the
                // loop condition ends the attempts.
                if (notificationClient.ConnectionState == ConnectionState.Connected)
                {
                    logger.LogError(ex, "Another attempt in {subscriptionRetryInterval}.", subscriptionRetryInterval);
                    await Task.Delay(subscriptionRetryInterval, cancellationToken);
                }
            }
        }
    }

    public async Task UnsubscribeAsync(CancellationToken cancellationToken)
    {
        var notificationClient = client.GetNotificationClient();
        if (!notificationClient.Enabled)
        {
            return;
        }

        using (await notificationsSubscribeLock.LockAsync(cancellationToken).ConfigureAwait(false))
        {
            // The server subscription is released under the lock before the connection is closed.
            if (ResourceChangedNotificationsSubscriptionToken is not null)
            {
                await ResourceChangedNotificationsSubscriptionToken.UnsubscribeAsync(cancellationToken).ConfigureAwait(false);
                ResourceChangedNotificationsSubscriptionToken = null;
            }
        }

        await notificationClient.DisconnectAsync(cancellationToken).ConfigureAwait(false);
        // Handlers are detached only after DisconnectAsync. State changes during the disconnect
        // still run EnsureSubscribed, which finds no token and a disconnected client and so does
        // nothing.
        notificationClient.ConnectionStateChanged -= NotificationClientConnectionStateChanged;
        notificationClient.Error -= NotificationClient_Error;
    }

    public IDisposable Subscribe<TModel>(ResourceChangedNotificationEventSubscriptionRequest subscriptionRequest, Action<ResourceChangedNotification<TModel>> handler)
        where TModel : class, IResource
    {
        // The context receives the removal callback, so it can take itself out of the collection.
        // Callers hold it as an IDisposable.
        var context = new ResourceChangedSubscriptionContext<TModel>(subscriptionRequest, handler, OnResourceSubscriptionContextUnsubscribed);
        this.resourceChangedSubscriptionContexts.Add(context);

        return context;
    }

    private void OnResourceSubscriptionContextUnsubscribed(object? sender, EventArgs e)
    {
        if (sender is IResourceChangedSubscriptionContext subscriptionContext)
        {
            this.resourceChangedSubscriptionContexts.Remove(subscriptionContext);
        }
    }

    private void NotificationClientConnectionStateChanged(ConnectionStateChange e)
    {
        var oldState = e.OldState;
        var newState = e.NewState;

        NotificationsClientConnectionState = newState;

        logger.LogInformation("Notification connection state changed from {oldState} to {newState}", oldState, newState);
        // Runs unawaited on every transition, whatever the new state. EnsureSubscribed reads the
        // client's current state itself rather than e.NewState.
        _ = EnsureSubscribed(client.GetNotificationClient(), CancellationToken.None);
    }

    private void NotificationClient_Error(Exception? ex)
    {
        if (ex is not null)
        {
            logger.LogError(ex, "Error event has been raised by notification client.");
        }
    }
}
