/*
 * Bundles a user's event subscriptions under that user's id so they can be released together.
 * Disposing it disposes each held subscription once, and later Dispose calls do nothing.
 */
using System;
using System.Collections.Generic;

using CyroRex.Collections.Extensions;

namespace CyroRex.Portos.Notifications.AspNetCoreSignalR.Server.Models
{
    /// <summary>
    /// Represents a collection of Notification Server events for a specific user.
    /// </summary>
    internal class UserSubscription : IDisposable
    {
        private readonly IReadOnlyList<IDisposable> subscriptions;
        private bool disposedValue;

        public UserSubscription(string userId, params IDisposable[] subscriptions)
        {
            this.UserId = userId;
            // A null array throws, while calling with no subscriptions gives an empty list that
            // disposes nothing.
            this.subscriptions = subscriptions?.ToReadOnlyCollection() ?? throw new ArgumentNullException(nameof(subscriptions));
        }

        public string UserId { get; }

        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                    foreach (var subscription in subscriptions)
                    {
                        subscription.Dispose();
                    }
                }

                // Set even when disposing is false, so a second call never reaches the
                // subscriptions again.
                disposedValue = true;
            }
        }

        public void Dispose()
        {
            Dispose(disposing: true);
        }
    }
}
