#nullable disable

using System;
using System.Collections.Generic;
using CyroRex.mPOS.Core.Interfaces;
using CyroRex.mPOS.Core.Models.Security;

namespace CyroRex.Portos.Notifications.Server
{
    /// <summary>
    /// Keeps the subscriptions for each subscriber and resolves which of them receive a given
    /// notification request.
    /// </summary>
    public interface ISubscriptionManager
    {
        /// <summary>
        /// Adds a <see cref="NotificationEventSubscriptionRequest"/> to the manager.
        /// </summary>
        /// <param name="user">The user which issues the request.</param>
        /// <param name="request">The request object.</param>
        /// <exception cref="ArgumentNullException">Either <paramref name="user"/> or <paramref name="request"/>
        /// is null.</exception>
        void Subscribe(SubscriptionContextSubscriber user, NotificationEventSubscriptionRequest request);

        /// <summary>
        /// Adds a <see cref="ResourceChangedNotificationEventSubscriptionRequest"/> to the manager.
        /// </summary>
        /// <param name="user">The user which issues the request.</param>
        /// <param name="request">The request object.</param>
        /// <exception cref="ArgumentNullException">Either <paramref name="user"/> or <paramref name="request"/>
        /// is null.</exception>
        void Subscribe(SubscriptionContextSubscriber user, ResourceChangedNotificationEventSubscriptionRequest request);

        /// <summary>
        /// Removes a <see cref="NotificationEventSubscriptionRequest"/> from the manager.
        /// </summary>
        /// <param name="user">The user which issues the request.</param>
        /// <param name="request">The request object.</param>
        /// <exception cref="ArgumentNullException">Either <paramref name="user"/> or <paramref name="request"/>
        /// is null.</exception>
        void Unsubscribe(SubscriptionContextSubscriber user, NotificationEventSubscriptionRequest request);

        /// <summary>
        /// Removes a <see cref="ResourceChangedNotificationEventSubscriptionRequest"/> from the manager.
        /// </summary>
        /// <param name="user">The user which issues the request.</param>
        /// <param name="request">The request object.</param>
        /// <exception cref="ArgumentNullException">Either <paramref name="user"/> or <paramref name="request"/>
        /// is null.</exception>
        void Unsubscribe(SubscriptionContextSubscriber user, ResourceChangedNotificationEventSubscriptionRequest request);

        /// <summary>
        /// Removes every subscription belonging to the user with the given name.
        /// </summary>
        void UnsubscribeUser(string userName);

        /// <summary>
        /// Removes subscriptions for specified <see cref="UserIdentity"/>.
        /// </summary>
        /// <param name="user">The user to search for.</param>
        /// <exception cref="ArgumentNullException">If <paramref name="user"/> is null.</exception>
        void Unsubscribe(UserIdentity user);

        /// <summary>
        /// Removes subscriptions for specified <see cref="UserIdentity"/>.
        /// </summary>
        /// <param name="user">The subscriber user to search for.</param>
        /// <exception cref="ArgumentNullException">If <paramref name="user"/> is null.</exception>
        void Unsubscribe(SubscriptionContextSubscriber user);

        /// <summary>
        /// Gets the matching notification request subscriptions for the specified notification request.
        /// </summary>
        /// <param name="request">The notification request to match subscriptions against.</param>
        /// <returns>Returns a list of <see cref="SubscriptionContext"/>.</returns>
        IEnumerable<SubscriptionContext> GetMatchingSubscriptions(NotificationRequestBase request);
    }
}
