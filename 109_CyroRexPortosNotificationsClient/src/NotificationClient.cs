/*
 * Keeps one notification connection over a pluggable transport, tracks its state and routes
 * incoming notifications to local handlers. Subscribing connects first, stores a
 * request-and-handler pair locally and asks the transport to subscribe only for the first pair
 * with an equal request; unsubscribing through the returned token reverses this once the last such
 * pair is gone. Incoming notifications are dropped unless connected and unexpired, converted when
 * a converter matches, then handed to every subscription whose request matches. An async lock
 * serializes connecting, disconnecting and reconnecting, and an error-caused close can start a
 * bounded or unbounded retry loop.
 */
using Nito.AsyncEx;
using CyroRex.Collections.Extensions;
using CyroRex.Portos.Core.Models;

namespace CyroRex.Portos.Notifications.Client;

public class NotificationClient : IDisposable
{
    private const int DefaultReconnectAttempts = 3;
    private const int DefaultReconnectIntervalMilliseconds = 10;

    private readonly NotificationEventSubscriptions subscriptions = default!;
    private readonly NotificationEventSubscriptionTokens subscriptionTokens;
    private readonly INotificationConverterProvider notificationConverterProvider;
    private readonly INotificationClientTransport transport;
    /// <summary>
    /// Serializes ConnectAsync, DisconnectAsync and the whole reconnect loop, so a reconnect holds
    /// this lock across all its attempts and delays.
    /// </summary>
    private readonly AsyncLock connectionLocker = new();
    private readonly IDisposable onNotificationSubscription;
    private readonly IDisposable onClosedSubscription;

    /// <summary>
    /// Non-null while a reconnect may be running. DisconnectAsync cancels and clears it to break
    /// the loop, and ReconnectAsync reuses it if it is still present.
    /// </summary>
    private CancellationTokenSource? reconnectingCts;
    private readonly object reconnectingCtsLocker = new();
    private TimeSpan reconnectInterval;
    private int reconnectAttempts;
    private bool disposedValue;

    public event Action<ConnectionStateChange>? ConnectionStateChanged;
    /// <summary>
    /// Error fires for a failed connect or disconnect, for each failed reconnect attempt and for an
    /// error-caused close; it always comes before the matching Reconnecting or Closed event.
    /// </summary>
    public event Action<Exception?>? Error;
	public event Action<Exception?>? Reconnecting;
	public event Action? Reconnected;
	public event Action<Exception?>? Closed;

	public NotificationClient(NotificationClientOptions options)
    {
        if (options is null)
        {
            throw new ArgumentNullException(nameof(options));
        }

        this.ConnectionState = ConnectionState.Disconnected;
        this.ReconnectAttempt = 0;
        // Reconnect itself stays false until EnableReconnect is called or the property is set,
        // because the options only supply the attempt count and interval; both values go through
        // the validating setters below.
        this.ReconnectAttempts = options.ReconnectAttempts ?? DefaultReconnectAttempts;
        this.ReconnectInterval = options.ReconnectInterval ?? TimeSpan.FromMilliseconds(DefaultReconnectIntervalMilliseconds);

        this.subscriptions = new NotificationEventSubscriptions();
        this.subscriptionTokens = new NotificationEventSubscriptionTokens();
        this.notificationConverterProvider = options.NotificationConverterProvider ?? NotificationConverterProvider.Default;
        // Transport is the one required option. Its callbacks are wired here and detached again in
        // Dispose.
        this.transport = options.Transport ?? throw new ArgumentException($"{nameof(options.Transport)} is not specified.", nameof(options)); ;
        this.onNotificationSubscription = this.transport.OnNotification(OnNotification);
        this.onClosedSubscription = this.transport.OnClosed(OnHubConnectionClosed);
    }

    /// <summary>
    /// Connection state.
    /// </summary>
    public ConnectionState ConnectionState { get; private set; }

    /// <summary>
    /// Indicates if reconnecting after the connection has closed with an error is enabled.
    /// </summary>
    public bool Reconnect { get; set; }

    /// <summary>
    /// Number of reconnect attempts performed in the current reconnecting flow.
    /// </summary>
    public int ReconnectAttempt { get; private set; }

    /// <summary>
    /// Number of reconnect attempts performed after the connection has closed.
    /// </summary>
    public int ReconnectAttempts
    {
        get => this.reconnectAttempts;
        set
        {
            // -1 means no limit, because the loop in ReconnectAsync keeps going while the count
            // equals -1. 0 means a closing error goes straight to Disconnected.
            if (value < 0 && value != -1)
            {
                throw new ArgumentOutOfRangeException(nameof(value),
                    "Value must be -1, greater than or equal to zero.");
            }

            this.reconnectAttempts = value;
        }
    }

    /// <summary>
    /// Duration between each reconnect attempt.
    /// </summary>
    public TimeSpan ReconnectInterval
    {
        get => this.reconnectInterval;
        set
        {
            if (value < TimeSpan.Zero)
            {
                throw new ArgumentOutOfRangeException(nameof(value),
                    "Reconnect interval must be greater than or equal to zero.");
            }

            this.reconnectInterval = value;
        }
    }

    /// <summary>
    /// Enables reconnecting with the specified interval between reconnect attempts.
    /// </summary>
    /// <param name="timeout"></param>
    public void EnableReconnect(TimeSpan timeout)
    {
        this.Reconnect = true;
        this.ReconnectInterval = timeout;
    }

    /// <summary>
    /// Disables reconnecting.
    /// </summary>
    public void DisableReconnect()
    {
        this.Reconnect = false;
    }

    /// <summary>
    /// Connects client asynchronously.
    /// </summary>
    /// <param name="cancellationToken"></param>
    /// <returns></returns>
    public async Task ConnectAsync(CancellationToken cancellationToken)
    {
        using var connectionLocker = await this.connectionLocker.LockAsync(cancellationToken);

        // When already connected, this returns without touching the transport or raising events.
        // Otherwise the Connecting change clears all local subscriptions, as every state change
        // does.
        if (ConnectionState == ConnectionState.Connected)
        {
            return;
        }

        this.SetConnectionState(ConnectionState.Connecting);

        try
        {
            await this.transport.StartAsync(cancellationToken);

            this.SetConnectionState(ConnectionState.Connected);
        }
        catch (Exception ex)
        {
            // On failure the state is read back from the transport rather than assumed, Error is
            // raised, and the exception is rethrown to the caller.
            this.SyncConnectionStateFromTransport();
            this.RaiseError(ex);
            throw;
        }
    }

    /// <summary>
    /// Disconnects client asynchronously.
    /// </summary>
    /// <param name="cancellationToken"></param>
    /// <returns></returns>
    public async Task DisconnectAsync(CancellationToken cancellationToken)
    {
        // Cancels a running reconnect before waiting for the lock, because the reconnect loop
        // holds that lock for all its attempts and delays; without this, disconnecting would wait
        // until reconnecting ends.
        lock (this.reconnectingCtsLocker)
        {
            this.reconnectingCts?.Cancel();
            this.reconnectingCts?.Dispose();
            this.reconnectingCts = null;
        }

        using var connectionLocker = await this.connectionLocker.LockAsync(cancellationToken);

        // Disconnecting while already disconnected does nothing.
        if (ConnectionState == ConnectionState.Disconnected)
        {
            return;
        }

        this.SetConnectionState(ConnectionState.Disconnecting);

        try
        {
            await this.transport.StopAsync(cancellationToken);

            this.SetConnectionState(ConnectionState.Disconnected);
        }
        catch (Exception ex)
        {
            this.SyncConnectionStateFromTransport();
            this.RaiseError(ex);
            throw;
        }
    }

    /// <summary>
    /// The typed subscribe methods differ only in the invoker that wraps the handler, and all of
    /// them go through the private SubscribeAsync.
    /// </summary>
    public Task<INotificationEventSubscriptionToken> SubscribeLicenseActivatedAsync(
        Action<LicenseActivatedNotification> handler, CancellationToken cancellationToken)
    {
        var request = LicenseActivatedNotificationEventSubscriptionRequest.Instance;
        var handlerInvoker = new CastNotificationHandlerInvoker<LicenseActivatedNotification>(handler)!;

        return SubscribeAsync(request, handlerInvoker, cancellationToken);
    }

    public Task<INotificationEventSubscriptionToken> SubscribeResourceChangedAsync<T>(
        ResourceChangedNotificationEventSubscriptionRequest request, Action<ResourceChangedNotification<T>> handler,
        CancellationToken cancellationToken) where T : class, IResource
    {
        var handlerInvoker = new ResourceChangedNotificationHandlerInvoker<T>(handler)!;

        return SubscribeAsync(request, handlerInvoker, cancellationToken);
    }

    public Task<INotificationEventSubscriptionToken> SubscribeResourceChangedAsync(
        ResourceChangedNotificationEventSubscriptionRequest request, Action<ResourceChangedNotification> handler,
        CancellationToken cancellationToken)
    {
        var handlerInvoker = new ResourceChangedNotificationHandlerInvoker(handler)!;

        return SubscribeAsync(request, handlerInvoker, cancellationToken);
    }

    /// <summary>
    /// Subscribe to a notification.
    /// </summary>
    /// <param name="request"></param>
    /// <param name="handler"></param>
    /// <param name="cancellationToken"></param>
    /// <returns></returns>
    public Task<INotificationEventSubscriptionToken> SubscribeAsync(
        NotificationEventSubscriptionRequest request, Action<Notification> handler, CancellationToken cancellationToken)
    {
        var handlerInvoker = new NotificationHandlerInvoker(handler)!;

        return SubscribeAsync(request, handlerInvoker, cancellationToken);
    }

    /// <summary>
    /// Subscribe to a notification.
    /// </summary>
    /// <typeparam name="TPayload"></typeparam>
    /// <param name="request"></param>
    /// <param name="handler"></param>
    /// <param name="cancellationToken"></param>
    /// <returns></returns>
    public Task<INotificationEventSubscriptionToken> SubscribeAsync<TPayload>(
        NotificationEventSubscriptionRequest request, Action<Notification<TPayload>> handler, CancellationToken cancellationToken)
    {
        var handlerInvoker = new NotificationHandlerInvoker<TPayload>(handler);

        return SubscribeAsync(request, handlerInvoker, cancellationToken);
    }

    /// <summary>
    /// Subscribe to notification.
    /// </summary>
    /// <param name="request"></param>
    /// <param name="handlerInvoker"></param>
    /// <param name="cancellationToken"></param>
    /// <returns></returns>
    /// <exception cref="ArgumentNullException"></exception>
    private async Task<INotificationEventSubscriptionToken> SubscribeAsync(
        NotificationEventSubscriptionRequestBase request, INotificationHandlerInvoker handlerInvoker, CancellationToken cancellationToken)
    {
        if (request is null)
        {
            throw new ArgumentNullException(nameof(request));
        }

        if (handlerInvoker is null)
        {
            throw new ArgumentNullException(nameof(handlerInvoker));
        }

        // Connecting first means that any state change, with the clearing it brings, happens
        // before this subscription is looked up or added.
        await ConnectAsync(cancellationToken);

        // A subscription with an equal request and the same handler delegate is reused instead of
        // adding a second one.
        var subscription = this.subscriptions.FindMatchingSubscription(request, handlerInvoker);

        if (subscription is not null)
        {
            var subscriptionToken = this.subscriptionTokens.GetOrDefault(subscription);

            if (subscriptionToken is not null)
            {
                subscriptionToken = new NotificationEventSubscriptionToken(subscription, Unsubscribe);

                this.subscriptionTokens.Set(subscription, subscriptionToken);
            }

            return subscriptionToken!;
        }

        // Checked before adding; otherwise the new subscription would match itself and the
        // transport would never be asked to subscribe.
        var hasMatchingSubscription = this.subscriptions.ContainsAnyMatchingSubscription(request);

        subscription = new(request, handlerInvoker);
        // Added before the transport call and removed again if that call throws, so a failed
        // subscribe leaves no local entry.
        this.subscriptions.Add(subscription);

        try
        {
            if (!hasMatchingSubscription)
            {
                await this.transport.SubscribeAsync(request, cancellationToken);
            }
        }
        catch (Exception)
        {
            this.subscriptions.Remove(subscription);
            throw;
        }

        var newSubscriptionToken = new NotificationEventSubscriptionToken(subscription, Unsubscribe);

        this.subscriptionTokens.Set(subscription, newSubscriptionToken);

        return newSubscriptionToken;
    }

    /// <summary>
    /// Reached through a token's UnsubscribeAsync. Remove returns false when the subscription is
    /// already gone, for example after a second unsubscribe or after a state change cleared the
    /// set, and then nothing else happens.
    /// </summary>
    private async Task Unsubscribe(NotificationEventSubscription subscription, CancellationToken cancellationToken)
    {
        if (subscription is null)
        {
            throw new ArgumentNullException(nameof(subscription));
        }

        cancellationToken.ThrowIfCancellationRequested();

        var isUnsubscribeNecessary = this.subscriptions.Remove(subscription);

        if (isUnsubscribeNecessary)
        {
            var subscriptionToken = this.subscriptionTokens.GetOrDefault(subscription);

            if (subscriptionToken is not null)
            {
                this.subscriptionTokens.Delete(subscription);
            }

            // Only the last local subscription for an equal request triggers the transport
            // unsubscribe, because the others still rely on the same server-side request.
            if (!this.subscriptions.ContainsAnyMatchingSubscription(subscription.Request))
            {
                try
                {
                    await this.transport.UnsubscribeAsync(subscription.Request, cancellationToken);
                }
                catch (Exception)
                {
                    // Puts back the subscription and its token before rethrowing, so local state
                    // is as it was before the call.
                    this.subscriptions.Add(subscription);

                    if (subscriptionToken is not null)
                    {
                        this.subscriptionTokens.Set(subscription, subscriptionToken);
                    }

                    throw;
                }
            }
        }
    }

    /// <summary>
    /// Used after a failed start or stop, when the intended state can no longer be assumed.
    /// </summary>
    private void SyncConnectionStateFromTransport()
    {
        SetConnectionState(GetConnectionState());
    }

    private void RaiseClosed(Exception? error)
    {
        this.Closed?.Invoke(error);
    }

    private void RaiseReconnecting(Exception? error)
    {
        this.Reconnecting?.Invoke(error);
    }

    private void RaiseReconnected()
    {
        this.Reconnected?.Invoke();
    }

    private void RaiseError(Exception? error)
    {
        this.Error?.Invoke(error);
    }

    private void RaiseConnectionStateChanged(ConnectionStateChange stateChange)
    {
        if (stateChange == null)
        {
            throw new ArgumentNullException(nameof(stateChange));
        }
        this.ConnectionStateChanged?.Invoke(stateChange);
    }

    /// <summary>
    /// Retries StartAsync under the connection lock. For example, with 3 attempts and
    /// ReconnectAttempt 0, it tries 1, 2 and 3, waits the interval after 1 and 2 but not after 3,
    /// and then closes with the last error if all three failed.
    /// </summary>
    private async Task ReconnectAsync(Exception? error)
    {
        CancellationToken cancellationToken;

        lock (this.reconnectingCtsLocker)
        {
            // Reuses an existing token source, so a single DisconnectAsync cancel stops this loop.
            if (this.reconnectingCts is null)
            {
                this.reconnectingCts = new();
            }

            cancellationToken = this.reconnectingCts.Token;
        }

        using var connectionLocker = await this.connectionLocker.LockAsync(cancellationToken);

        // Reconnect is read again under the lock, so disabling it while waiting for the lock leads
        // straight to the closed state.
        if (this.Reconnect)
        {
            // The settings are copied once, so changing them during the loop only affects the next
            // reconnect.
            var reconnectAttempt = this.ReconnectAttempt;
            var reconnectInterval = this.ReconnectInterval;
            var reconnectAttempts = this.ReconnectAttempts;

            try
            {
                while (++reconnectAttempt <= reconnectAttempts || reconnectAttempts == -1)
                {
                    this.ReconnectAttempt = reconnectAttempt;
                    // Raises ConnectionStateChanged on every attempt, because SetConnectionState
                    // re-raises Reconnecting. It then raises Error (when there is one) and
                    // Reconnecting with the previous failure.
                    this.SetReconnectingConnectionState(error);

                    try
                    {
                        await this.transport.StartAsync(cancellationToken);

                        this.SetConnectionState(ConnectionState.Connected);

                        return;
                    }
                    catch (Exception ex) when (ex is not OperationCanceledException)
                    {
                        // Cancellation is excluded so that it ends the loop through the outer
                        // catch. Any other failure becomes the error reported on the next attempt
                        // or on close.
                        error = ex;
                    }

                    if (reconnectAttempt != reconnectAttempts)
                    {
                        await Task.Delay(reconnectInterval, cancellationToken);
                    }
                }
            }
            catch (OperationCanceledException)
            {
            }
        }

        // Reached after the attempts run out, after cancellation, or when reconnect is off; a
        // successful attempt returns earlier.
        this.SetClosedConnectionState(error);
    }

    private void OnNotification(Notification notification)
    {
        if (notification is null)
        {
            throw new ArgumentNullException(nameof(notification));
        }

        // Notifications that arrive while connecting, reconnecting or disconnecting are dropped,
        // and so are expired ones.
        if (this.ConnectionState != ConnectionState.Connected)
        {
            return;
        }

        if (notification.IsExpired())
        {
            return;
        }

        // Without a matching converter the notification is dispatched unconverted.
        var notificationConverter = this.notificationConverterProvider.Find(notification);

        if (notificationConverter is not null)
        {
            notification = notificationConverter.Convert(notification);
        }

        var notificationEventSubscriptions = subscriptions.FindMatchingSubscriptions(notification);

        // Handlers run synchronously in this callback, one call per matching subscription.
        notificationEventSubscriptions.ForEach(i => i.Invoker.Invoke(notification));
    }

    private async Task OnHubConnectionClosed(Exception? error)
    {
        // Only an error-caused close with reconnect enabled leads to retries; a clean close (null
        // error) goes straight to Disconnected.
        if (error is not null && this.Reconnect)
        {
            await this.ReconnectAsync(error);
        }
        else
        {
            this.SetClosedConnectionState(error);
        }
    }

    private void SetReconnectingConnectionState(Exception? error)
    {
        this.SetConnectionState(ConnectionState.Reconnecting);

        if (error is not null)
        {
            this.RaiseError(error);
        }

        this.RaiseReconnecting(error);
    }

    private void SetClosedConnectionState(Exception? error)
    {
        // Events are raised in this order: the state change, then Error if there is one, then
        // Closed.
        this.SetConnectionState(ConnectionState.Disconnected);

        if (error is not null)
        {
            this.RaiseError(error);
        }

        this.RaiseClosed(error);
    }

    private void OnConnectionStateChanged(ConnectionStateChange change)
    {
        // Every state change, including each repeated Reconnecting, drops all local subscriptions
        // and tokens along with their handlers.
        this.subscriptions.Clear();
        this.subscriptionTokens.Clear();

        if (change.NewState == ConnectionState.Connected)
        {
            // A successful connection resets the counter, so the next reconnect flow starts at
            // attempt 1.
            this.ReconnectAttempt = 0;
        }

        if (change.NewState == ConnectionState.Connected && change.OldState == ConnectionState.Reconnecting)
        {
            this.RaiseReconnected();
        }
    }

    private void SetConnectionState(ConnectionState state)
    {
        var oldState = this.ConnectionState;

        // Reconnecting is re-raised even when it is unchanged, so each retry produces its own
        // change with OldState Reconnecting.
        if (state != oldState || state == ConnectionState.Reconnecting)
        {
            this.ConnectionState = state;
            var change = new ConnectionStateChange(state, oldState);
            // Internal bookkeeping runs before external handlers, so those handlers already see
            // cleared subscriptions and the reset counter.
            this.OnConnectionStateChanged(change);
            this.RaiseConnectionStateChanged(change);
        }
    }

    private ConnectionState GetConnectionState()
    {
        // Maps the transport's Disconnected and Connected states onto the client's own states.
        return transport.State switch
        {
            NotificationTransportConnectionState.Disconnected => ConnectionState.Disconnected,
            NotificationTransportConnectionState.Connected => ConnectionState.Connected,
            _ => throw new NotImplementedException()
        };
    }

    private void Dispose(bool disposing)
    {
        // disposedValue turns repeated Dispose calls into no-ops.
        if (!this.disposedValue)
        {
            if (disposing)
            {
                // Cancels a pending reconnect and disposes its token source before the transport
                // is torn down.
                this.reconnectingCts?.Cancel();
                this.reconnectingCts?.Dispose();
                this.subscriptions.Clear();
                this.subscriptionTokens.Clear();
                // Transport callbacks are detached before the transport itself is disposed.
                this.onClosedSubscription.Dispose();
                this.onNotificationSubscription.Dispose();
                this.transport.Dispose();
            }

            this.disposedValue = true;
        }
    }

    public void Dispose()
    {
        Dispose(disposing: true);
    }
}
