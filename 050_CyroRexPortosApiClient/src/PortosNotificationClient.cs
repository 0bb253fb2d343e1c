/*
 * Wraps a NotificationClient, forwarding its events, reconnect settings and subscription calls
 * directly. It adds two things of its own. The first is an Enabled switch that can only change
 * while disconnected and that ConnectAsync requires. The second is a lock-guarded task chain
 * through which connects and disconnects queue behind one another in call order. Disposing
 * forwards to the wrapped client.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using CyroRex.Portos.Core.Models;
using CyroRex.Portos.Notifications;
using CyroRex.Portos.Notifications.Client;

namespace CyroRex.Portos.ApiClient;

public sealed class PortosNotificationClient : IDisposable
{
    public PortosNotificationClient(NotificationClient client)
    {
        notificationClient = client ?? throw new ArgumentNullException(nameof(client));
    }

    /// <summary>
    /// The accessors forward subscribe and unsubscribe, so handlers are stored on and raised by the
    /// wrapped client.
    /// </summary>
    public event Action<ConnectionStateChange> ConnectionStateChanged
    {
        add => notificationClient.ConnectionStateChanged += value;
        remove => notificationClient.ConnectionStateChanged -= value;
    }

    public event Action<Exception> Error
    {
        add => notificationClient.Error += value;
        remove => notificationClient.Error -= value;
    }

    public event Action<Exception> Reconnecting
    {
        add => notificationClient.Reconnecting += value;
        remove => notificationClient.Reconnecting -= value;
    }

    public event Action Reconnected
    {
        add => notificationClient.Reconnected += value;
        remove => notificationClient.Reconnected -= value;
    }

    public event Action<Exception> Closed
    {
        add => notificationClient.Closed += value;
        remove => notificationClient.Closed -= value;
    }

    public bool Enabled
    { 
        get => enabled;
        set
        {
            var original = enabled;

            // Setting the current value is a no-op and never throws, even when connected. For
            // example, while connected with Enabled true, setting true passes and setting false
            // throws.
            if (value != original)
            {
                if(ConnectionState != ConnectionState.Disconnected)
                    throw new InvalidOperationException("State can only be changed when disconnected.");

                enabled = value;
            }
        }
    }

    public ConnectionState ConnectionState => notificationClient.ConnectionState;

    public bool Reconnect
    { 
        get => notificationClient.Reconnect;
        set => notificationClient.Reconnect = value;
    }

    public int ReconnectAttempt => notificationClient.ReconnectAttempt;

    public int ReconnectAttempts
    { 
        get => notificationClient.ReconnectAttempts;
        set => notificationClient.ReconnectAttempts = value;
    }

    public TimeSpan ReconnectInterval
    { 
        get => notificationClient.ReconnectInterval;
        set => notificationClient.ReconnectInterval = value;
    }

    public void EnableReconnect(TimeSpan timeout)
    {
        notificationClient.EnableReconnect(timeout);
    }

    public void DisableReconnect()
    {
        notificationClient.DisableReconnect();
    }


    public Task ConnectAsync(CancellationToken cancellationToken)
    {
        // Checked outside the lock and before chaining, so a disabled client throws synchronously
        // instead of returning a faulted task.
        if (!Enabled)
            throw new InvalidOperationException("Notifications are not enabled.");

        lock (connectionLock)
        {
            // Chains the connect after the stored connectionTask via ContinueAnywayWith and stores
            // the result, so the next connect or disconnect queues behind it; the token is
            // captured for when this step starts.
            connectionTask = connectionTask.ContinueAnywayWith(x => notificationClient.ConnectAsync(cancellationToken));
            
            return connectionTask;
        }
    }

    public Task DisconnectAsync(CancellationToken cancellationToken)
    {
        // There is no Enabled check here, so a disabled client can still be disconnected.
        lock (connectionLock)
        {
            connectionTask = connectionTask.ContinueAnywayWith(x => notificationClient.DisconnectAsync(cancellationToken));
            return connectionTask;
        }
    }

    /// <summary>
    /// Subscriptions bypass the connection chain and go straight to the wrapped client.
    /// </summary>
    public Task<INotificationEventSubscriptionToken> SubscribeLicenseActivatedAsync(
        Action<LicenseActivatedNotification> handler,
        CancellationToken cancellationToken
        )
    {
        return notificationClient.SubscribeLicenseActivatedAsync(handler, cancellationToken);
    }

    public Task<INotificationEventSubscriptionToken> SubscribeResourceChangedAsync<T>(
        ResourceChangedNotificationEventSubscriptionRequest request,
        Action<ResourceChangedNotification<T>> handler,
        CancellationToken cancellationToken
        ) where T: class, IResource
    {
        return notificationClient.SubscribeResourceChangedAsync(request, handler, cancellationToken);
    }

    public Task<INotificationEventSubscriptionToken> SubscribeResourceChangedAsync(
        ResourceChangedNotificationEventSubscriptionRequest request,
        Action<ResourceChangedNotification> handler,
        CancellationToken cancellationToken
        )
    {
        return notificationClient.SubscribeResourceChangedAsync(request, handler, cancellationToken);
    }

    public Task<INotificationEventSubscriptionToken> SubscribeAsync(
        NotificationEventSubscriptionRequest request,
        Action<Notifications.Notification> handler,
        CancellationToken cancellationToken
        )
    {
        return notificationClient.SubscribeAsync(request, handler, cancellationToken);
    }

    public Task<INotificationEventSubscriptionToken> SubscribeAsync<TPayload>(
        NotificationEventSubscriptionRequest request,
        Action<Notifications.Notification<TPayload>> handler,
        CancellationToken cancellationToken
        )
    {
        return notificationClient.SubscribeAsync(request, handler, cancellationToken);
    }

    /// <summary>
    /// Disposes the wrapped client, which closes its transport connection.
    /// </summary>
    public void Dispose() => notificationClient.Dispose();

    private readonly NotificationClient notificationClient;
    private readonly object connectionLock = new();
    private bool enabled;
    /// <summary>
    /// Starts completed so the first connect or disconnect has a finished predecessor.
    /// </summary>
    private Task connectionTask = Task.CompletedTask;
}
