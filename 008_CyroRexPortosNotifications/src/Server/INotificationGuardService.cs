#nullable disable

using System;
using CyroRex.mPOS.Core.Interfaces;

namespace CyroRex.Portos.Notifications.Server
{

    /// <summary>
    /// A guard vetoes individual notifications per subscriber. Returning false suppresses delivery
    /// only to that subscriber.
    /// </summary>
    public interface INotificationGuardService
    {
        /// <summary>
        /// Callback called just before emitting a notification, if guard exists. Return <c>true</c> if notification is allowed
        /// to be sent to client.
        /// </summary>
        /// <param name="subscriber">The subscriber context.</param>
        /// <param name="request">The request which initiated the emit.</param>
        /// <param name="notification">The notification to emit.</param>
        /// <returns>Returns <c>true</c> if the notification is allowed to be sent to client.</returns>
        /// <exception cref="ArgumentNullException">If any is null:
        /// <paramref name="subscriber"/>, <paramref name="request"/> or <paramref name="notification"/>.</exception>
        bool OnBeforeEmit(SubscriptionContextSubscriber subscriber, NotificationRequestBase request, Notification notification);
    }
}
