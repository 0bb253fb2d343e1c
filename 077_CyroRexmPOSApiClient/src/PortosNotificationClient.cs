/*
 * Wraps a NotificationClient. Its events and reconnect settings pass straight through, and
 * subscriptions are forwarded. The wrapper adds an Enabled switch and orders connect and
 * disconnect calls. Each ConnectAsync or DisconnectAsync is chained after the previous one through
 * the shared connectionTask, so a disconnect issued while a connect is pending comes after it.
 * Enabled can change only while disconnected and must be true before connecting.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using CyroRex.Portos.Notifications;
using CyroRex.Portos.Notifications.Client;
using CyroRex.Portos.Core.Models;

namespace CyroRex.mPOS.ApiClient
{
    public sealed class PortosNotificationClient : IDisposable
    {
        private readonly NotificationClient notificationClient;
        private bool enabled;
        /// <summary>
        /// Starts completed, so the first connect or disconnect is chained onto a task that has
        /// already finished.
        /// </summary>
        private Task connectionTask = Task.CompletedTask;
        private readonly object connectionLock = new object();


        public PortosNotificationClient(NotificationClient client)
        {
            this.notificationClient = client ?? throw new ArgumentNullException(nameof(client));
        }


        /// <summary>
        /// Handlers are attached to the wrapped client itself, and the wrapper keeps no list of its
        /// own. Removing a handler here detaches it there.
        /// </summary>
        public event Action<ConnectionStateChange> ConnectionStateChanged
        {
            add
            {
                this.notificationClient.ConnectionStateChanged += value;
            }
            remove
            {
                this.notificationClient.ConnectionStateChanged -= value;
            }
        }

        public event Action<Exception> Error
        {
            add => this.notificationClient.Error += value;
            remove => this.notificationClient.Error -= value;
        }

        public event Action<Exception> Reconnecting
        {
            add => this.notificationClient.Reconnecting += value;
            remove => this.notificationClient.Reconnecting -= value;
        }

        public event Action Reconnected
        {
            add => this.notificationClient.Reconnected += value;
            remove => this.notificationClient.Reconnected -= value;
        }

        public event Action<Exception> Closed
        {
            add => this.notificationClient.Closed += value;
            remove => this.notificationClient.Closed -= value;
        }

        public bool Enabled
        {
            get
            {
                return this.enabled;
            }
            set
            {
                bool currentValue = this.enabled;
                // Assigning the current value does nothing and never throws, even while connected.
                if (value != currentValue)
                {
                    // Example: while Connected, changing from true to false throws. The caller
                    // must disconnect first and then change it.
                    if (this.ConnectionState != ConnectionState.Disconnected) throw new InvalidOperationException("State can only be changed when disconnected.");

                    this.enabled = value;
                }
            }
        }

        /// <summary>
        /// Read live from the wrapped client on each access.
        /// </summary>
        public ConnectionState ConnectionState => this.notificationClient.ConnectionState;

        public bool Reconnect
        {
            get => this.notificationClient.Reconnect;
            set => this.notificationClient.Reconnect = value;
        }

        public int ReconnectAttempt => this.notificationClient.ReconnectAttempt;

        public int ReconnectAttempts
        {
            get => this.notificationClient.ReconnectAttempts;
            set => this.notificationClient.ReconnectAttempts = value;
        }

        public TimeSpan ReconnectInterval
        {
            get => this.notificationClient.ReconnectInterval;
            set => this.notificationClient.ReconnectInterval = value;
        }


        public void EnableReconnect(TimeSpan timeout)
        {
            this.notificationClient.EnableReconnect(timeout);
        }

        public void DisableReconnect()
        {
            this.notificationClient.DisableReconnect();
        }


        public Task ConnectAsync(CancellationToken cancellationToken)
        {
            // Only connecting checks Enabled. DisconnectAsync runs regardless, so a disabled
            // client can still be disconnected.
            if (!this.Enabled) throw new InvalidOperationException("Notifications are not enabled.");

            // The lock is taken on a dedicated object. The field is replaced inside the
            // lock, so every caller chains on the latest task.
            lock (this.connectionLock)
            {
                // The cancellation token is captured for when this step runs. The caller gets the
                // chained task back, and the next call chains onto that same task.
                this.connectionTask = this.connectionTask.ContinueAnywayWith(x => this.notificationClient.ConnectAsync(cancellationToken));
                return this.connectionTask;
            }
        }

        public Task DisconnectAsync(CancellationToken cancellationToken)
        {
            lock (this.connectionLock)
            {
                // Uses the same lock and the same task field as ConnectAsync, so connects and
                // disconnects are queued in the order they enter the lock.
                this.connectionTask = this.connectionTask.ContinueAnywayWith(x => this.notificationClient.DisconnectAsync(cancellationToken));
                return this.connectionTask;
            }
        }


        /// <summary>
        /// Subscriptions go straight to the wrapped client and are not queued behind
        /// connectionTask.
        /// </summary>
        public Task<INotificationEventSubscriptionToken> SubscribeLicenseActivatedAsync(Action<LicenseActivatedNotification> handler, CancellationToken cancellationToken)
        {
            return this.notificationClient.SubscribeLicenseActivatedAsync(handler, cancellationToken);
        }

        public Task<INotificationEventSubscriptionToken> SubscribeResourceChangedAsync<TModel>(ResourceChangedNotificationEventSubscriptionRequest request, Action<ResourceChangedNotification<TModel>> handler, CancellationToken cancellationToken)
            where TModel : class, IResource
        {
            return this.notificationClient.SubscribeResourceChangedAsync(request, handler, cancellationToken);
        }

        public Task<INotificationEventSubscriptionToken> SubscribeAsync(NotificationEventSubscriptionRequest request, Action<Notification> handler, CancellationToken cancellationToken)
        {
            return this.notificationClient.SubscribeAsync(request, handler, cancellationToken);
        }

        public Task<INotificationEventSubscriptionToken> SubscribeAsync<TPayload>(NotificationEventSubscriptionRequest request, Action<Notification<TPayload>> handler, CancellationToken cancellationToken)
        {
            return this.notificationClient.SubscribeAsync<TPayload>(request, handler, cancellationToken);
        }

        /// <summary>
        /// Disposes the wrapped client, which closes its transport connection.
        /// </summary>
        public void Dispose()
        {
            // Does not wait on connectionTask first. A connect or disconnect still queued there
            // may run against the disposed client.
            this.notificationClient.Dispose();
        }
    }
}
