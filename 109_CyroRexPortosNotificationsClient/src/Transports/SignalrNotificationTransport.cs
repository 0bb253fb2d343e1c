namespace CyroRex.Portos.Notifications.Client.Transports
{
    using System;
    using System.Threading;
    using System.Threading.Tasks;
    using Microsoft.AspNetCore.SignalR.Client;

    /// <summary>
    /// Transport over the API server's SignalR main hub: subscriptions are sent to its Subscribe
    /// and Unsubscribe methods, and notifications arrive through its "OnEvent" calls.
    /// </summary>
    public sealed class SignalrNotificationTransport : INotificationClientTransport
    {
        private readonly HubConnection connection;

        public SignalrNotificationTransport(HubConnection connection)
        {
            this.connection = connection ?? throw new ArgumentNullException(nameof(connection));
        }

        /// <summary>
        /// Every state other than Connected, including Connecting and Reconnecting, reports
        /// Disconnected.
        /// </summary>
        public NotificationTransportConnectionState State => this.connection.State == HubConnectionState.Connected
            ? NotificationTransportConnectionState.Connected
            : NotificationTransportConnectionState.Disconnected;

        public Task StartAsync(CancellationToken cancellationToken) => this.connection.StartAsync(cancellationToken);

        public Task StopAsync(CancellationToken cancellationToken) => this.connection.StopAsync(cancellationToken);

        /// <summary>
        /// The name must match the hub method on the server. InvokeAsync waits for the server's
        /// completion and throws if the hub method fails.
        /// </summary>
        public Task SubscribeAsync(NotificationEventSubscriptionRequestBase request, CancellationToken cancellationToken)
            => this.connection.InvokeAsync("Subscribe", request, cancellationToken);

        public Task UnsubscribeAsync(NotificationEventSubscriptionRequestBase request, CancellationToken cancellationToken)
            => this.connection.InvokeAsync("Unsubscribe", request, cancellationToken);

        public IDisposable OnClosed(Func<Exception?, Task> handler)
        {
            if (handler is null) throw new ArgumentNullException(nameof(handler));

            this.connection.Closed += handler;
            // Disposing the returned object removes exactly this handler from Closed.
            return new DisposableHandlerInvoker(() => this.connection.Closed -= handler);
        }

        public IDisposable OnNotification(Action<Notification> handler)
        {
            if (handler is null) throw new ArgumentNullException(nameof(handler));

            // Each "OnEvent" payload is deserialized as a Notification. Disposing the returned
            // object unregisters the handler.
            return this.connection.On("OnEvent", handler);
        }

        public void Dispose()
        {
            // Blocks until the asynchronous dispose finishes, because IDisposable has no
            // asynchronous form.
            this.connection.DisposeAsync().AsTask().GetAwaiter().GetResult();
        }
    }
}
