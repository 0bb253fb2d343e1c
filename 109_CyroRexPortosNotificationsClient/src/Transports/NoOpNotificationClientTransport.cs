/*
 * Provides a transport that never connects. It always reports Disconnected and refuses to start.
 * Stop, subscribe and unsubscribe complete at once without doing anything, and handler
 * registrations return DisposableHandlerInvoker.Void without keeping the handler.
 */
namespace CyroRex.Portos.Notifications.Client.Transports
{
    using System;
    using System.Threading;
    using System.Threading.Tasks;
    using CyroRex.Portos.Core.Interfaces;

    public class NoOpNotificationClientTransport : INotificationClientTransport
    {
        public NotificationTransportConnectionState State => NotificationTransportConnectionState.Disconnected;

        /// <summary>
        /// Throws directly instead of returning a faulted task, so the exception is raised when the
        /// method is called, before any await.
        /// </summary>
        public Task StartAsync(CancellationToken cancellationToken)
        {
            throw new InvalidOperationException("Connection using this transport can not be estabilished.");
        }

        public Task StopAsync(CancellationToken cancellationToken)
        {
            return Task.CompletedTask;
        }

        public Task SubscribeAsync(NotificationEventSubscriptionRequestBase request, CancellationToken cancellationToken)
        {
            return Task.CompletedTask;
        }

        public Task UnsubscribeAsync(NotificationEventSubscriptionRequestBase request, CancellationToken cancellationToken)
        {
            return Task.CompletedTask;
        }

        public IDisposable OnClosed(Func<Exception?, Task> handler)
        {
            // The handler is discarded, so it is never called.
            return DisposableHandlerInvoker.Void;
        }

        public IDisposable OnNotification(Action<Notification> handler)
        {
            return DisposableHandlerInvoker.Void;
        }

        public void Dispose()
        {
        }
    }
}
