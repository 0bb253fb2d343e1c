#nullable disable

using System;
using System.Threading;
using System.Threading.Tasks;
using CyroRex.mPOS.Core.Interfaces;

namespace CyroRex.Portos.Notifications.Server
{
    /// <summary>
    /// Client-facing entry point. Each call takes a socket client, while ISubscriptionManager works
    /// with subscriber and user objects.
    /// </summary>
    public interface INotificationServerService : IDisposable
    {
        /// <summary>
        /// Adds a <see cref="NotificationEventSubscriptionRequest"/> to the manager.
        /// </summary>
        /// <param name="client">The socket client.</param>
        /// <param name="request">The request object.</param>
        void Subscribe(NotificationServerServiceClient client, NotificationEventSubscriptionRequest request);

        /// <summary>
        /// Adds a <see cref="ResourceChangedNotificationEventSubscriptionRequest"/> to the manager.
        /// </summary>
        /// <param name="client">The socket client.</param>
        /// <param name="request">The request object.</param>
        void Subscribe(NotificationServerServiceClient client, ResourceChangedNotificationEventSubscriptionRequest request);

        /// <summary>
        /// Removes a <see cref="NotificationEventSubscriptionRequest"/> from the manager.
        /// </summary>
        /// <param name="client">The socket client.</param>
        /// <param name="request">The request object.</param>
        void Unsubscribe(NotificationServerServiceClient client, NotificationEventSubscriptionRequest request);

        /// <summary>
        /// Removes a <see cref="ResourceChangedNotificationEventSubscriptionRequest"/> from the manager.
        /// </summary>
        /// <param name="client">The socket client.</param>
        /// <param name="request">The request object.</param>
        void Unsubscribe(NotificationServerServiceClient client, ResourceChangedNotificationEventSubscriptionRequest request);

        /// <summary>
        /// Removes subscriptions for specified <see cref="NotificationServerServiceClient"/>.
        /// </summary>
        /// <param name="client">The subscriber socket client to search for.</param>
        void Unsubscribe(NotificationServerServiceClient client);
        
        /// <summary>
        /// Raises an notification event.
        /// </summary>
        /// <param name="client">The socket client.</param>
        /// <param name="request">The notification request.</param>
        /// <param name="cancellationToken">The cancellation token for the asynchronous process.</param>
        /// <exception cref="ArgumentNullException">If <paramref name="client"/> is null.</exception>
        Task RaiseAsync(NotificationServerServiceClient client, NotificationRequestBase request, CancellationToken cancellationToken);

    }
}
