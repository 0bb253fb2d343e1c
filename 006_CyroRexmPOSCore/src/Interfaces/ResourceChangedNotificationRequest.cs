/*
 * Notification request that carries a resource change payload under the event name
 * "portos.resources.changed". The first two constructors fix that name, and the first also sets
 * the creation time to the current UTC time. The third accepts any name and then calls
 * RequireEventName with the fixed one. The base constructor takes the payload last, after
 * time-to-live and reference id.
 */
using System;
using System.Linq;

namespace CyroRex.mPOS.Core.Interfaces
{
    public class ResourceChangedNotificationRequest : NotificationRequestBase<ResourceChangedNotificationPayload>
    {
        public ResourceChangedNotificationRequest(ResourceChangedNotificationPayload payload, TimeSpan? timeToLive = null, string referenceId = null)
            : this("portos.resources.changed", DateTime.UtcNow, payload, timeToLive, referenceId)
        {
        }

        public ResourceChangedNotificationRequest(DateTime createdAt, ResourceChangedNotificationPayload payload, TimeSpan? timeToLive = null, string referenceId = null)
            : base("portos.resources.changed", createdAt, timeToLive, referenceId, payload)
        {
        }

        public ResourceChangedNotificationRequest(string eventName, DateTime createdAt, ResourceChangedNotificationPayload payload, TimeSpan? timeToLive = null, string referenceId = null)
            : base(eventName, createdAt, timeToLive, referenceId, payload)
        {
            RequireEventName("portos.resources.changed");
        }

        /// <summary>
        /// Returns the single name shared by a set of info entries: ["orders", "orders"] gives
        /// "orders", while ["orders", "users"] throws. Null or empty input also throws, and names
        /// are compared ordinally.
        /// </summary>
        internal static string GetResourceName(System.Collections.Generic.IEnumerable<ResourceInfo> resourceInfo)
        {
            if (resourceInfo == null)
            {
                throw new ArgumentNullException(nameof(resourceInfo));
            }

            if (!resourceInfo.Any())
            {
                throw new ArgumentException("Collection is empty.", nameof(resourceInfo));
            }

            ResourceInfo firstItem = resourceInfo.First();

            if (!resourceInfo.All(i => string.Equals(i.Name, firstItem.Name, StringComparison.Ordinal)))
            {
                throw new ArgumentException("All entries must share the same name.", nameof(resourceInfo));
            }

            return firstItem.Name;
        }
    }
}
