/*
 * Notification request that carries a resource change payload under the event name
 * "portos.resources.changed". Constructors without a timestamp use DateTime.UtcNow. The
 * constructor that takes an event name passes it to the base and then calls RequireEventName with
 * the fixed name. The generic subclass takes a typed payload and always chains through that
 * constructor. GetResourceName derives one shared name from a set of ResourceInfo entries.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CyroRex.Portos.Core.Models;

namespace CyroRex.Portos.Core.Interfaces
{
    public class ResourceChangedNotificationRequest : NotificationRequestBase<ResourceChangedNotificationPayload>
    {
        public ResourceChangedNotificationRequest(ResourceChangedNotificationPayload payload, TimeSpan? timeToLive = default, string? referenceId = null)
            : this("portos.resources.changed", DateTime.UtcNow, payload, timeToLive, referenceId)
        {
        }

        /// <summary>
        /// This constructor goes to the base directly with the fixed name, so it does not call
        /// RequireEventName.
        /// </summary>
        public ResourceChangedNotificationRequest(DateTime createdAt, ResourceChangedNotificationPayload payload, TimeSpan? timeToLive = default, string? referenceId = null)
            : base("portos.resources.changed", createdAt, timeToLive, referenceId, payload)
        {
        }

        public ResourceChangedNotificationRequest(string eventName, DateTime createdAt, ResourceChangedNotificationPayload payload, TimeSpan? timeToLive = default, string? referenceId = null)
            : base(eventName, createdAt, timeToLive, referenceId, payload)
        {
            RequireEventName("portos.resources.changed");
        }

        /// <summary>
        /// Returns the name shared by all entries, throwing for a null collection, an empty one or
        /// mixed names.
        /// </summary>
        internal static string GetResourceName(IEnumerable<ResourceInfo> resourceInfo)
        {
            if (resourceInfo is null)
            {
                throw new ArgumentNullException(nameof(resourceInfo));
            }

            // The sequence is enumerated here and again by First and All, so a lazy source is
            // evaluated more than once.
            if (resourceInfo.ToList().Count == 0)
            {
                throw new ArgumentException("Collection is empty.", nameof(resourceInfo));
            }
            
            var firstItem = resourceInfo.First();

            // Ordinal comparison is case-sensitive: entries named "Item" and "item" throw. The
            // first entry always matches itself.
            if (!resourceInfo.All(info => string.Equals(info.Name, firstItem.Name, StringComparison.Ordinal)))
            {
                throw new ArgumentException("All entries must share the same name.", nameof(resourceInfo));
            }

            return firstItem.Name;
        }
    }

    public sealed class ResourceChangedNotificationRequest<T> : ResourceChangedNotificationRequest
        where T : class, IResource
    {
        /// <summary>
        /// Chains through the event-name overload below, which stamps the request with
        /// DateTime.UtcNow.
        /// </summary>
        public ResourceChangedNotificationRequest(ResourceChangedNotificationPayload<T> payload, TimeSpan? timeToLive = default, string? referenceId = null)
            : this("portos.resources.changed", payload, timeToLive, referenceId)
        {
        }

        public ResourceChangedNotificationRequest(DateTime createdAt, ResourceChangedNotificationPayload<T> payload, TimeSpan? timeToLive = default, string? referenceId = null)
            : this("portos.resources.changed", createdAt, payload, timeToLive, referenceId)
        {
        }

        public ResourceChangedNotificationRequest(string eventName, ResourceChangedNotificationPayload<T> payload, TimeSpan? timeToLive = default, string? referenceId = null)
            : this(eventName, DateTime.UtcNow, payload, timeToLive, referenceId)
        {
        }

        /// <summary>
        /// Every generic constructor ends here and reaches the base constructor that calls
        /// RequireEventName, so a custom event name is passed through that call.
        /// </summary>
        public ResourceChangedNotificationRequest(string eventName, DateTime createdAt, ResourceChangedNotificationPayload<T> payload, TimeSpan? timeToLive = default, string? referenceId = null)
            : base(eventName, createdAt, payload, timeToLive, referenceId)
        {
        }
    }
}
