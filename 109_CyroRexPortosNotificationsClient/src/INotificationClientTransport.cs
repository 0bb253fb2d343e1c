/*
 * Defines what a notification transport must do. It starts and stops a connection, forwards
 * subscribe and unsubscribe requests, and lets callers register handlers for connection closure
 * and for incoming notifications, each registration returned as an IDisposable.
 */
namespace CyroRex.Portos.Notifications.Client
{
    using System;
    using System.Threading;
    using System.Threading.Tasks;
    using CyroRex.Portos.Core.Interfaces;

    /// <summary>
    /// The transport reports only two states, fewer than the five in ConnectionState.
    /// </summary>
    public enum NotificationTransportConnectionState
    {
        Disconnected = 0,
        Connected = 1
    }

    public interface INotificationClientTransport : IDisposable
    {
        NotificationTransportConnectionState State { get; }

        Task StartAsync(CancellationToken cancellationToken);

        Task StopAsync(CancellationToken cancellationToken);
        
        Task SubscribeAsync(NotificationEventSubscriptionRequestBase request, CancellationToken cancellationToken);

        Task UnsubscribeAsync(NotificationEventSubscriptionRequestBase request, CancellationToken cancellationToken);

        /// <summary>
        /// The handler takes a nullable exception, so a close can be reported without an error.
        /// </summary>
        IDisposable OnClosed(Func<Exception?, Task> handler);

        IDisposable OnNotification(Action<Notification> handler);
    }
}
