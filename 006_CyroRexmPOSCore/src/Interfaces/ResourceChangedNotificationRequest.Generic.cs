/*
 * Typed form of the resource change request that accepts only a
 * ResourceChangedNotificationPayload<TModel>. Omitted arguments default to the event name
 * "portos.resources.changed" and the current UTC time. Every constructor reaches the base
 * constructor that takes an explicit event name, which calls RequireEventName with that fixed
 * name.
 */
using System;
using CyroRex.Data;

namespace CyroRex.mPOS.Core.Interfaces
{
    public sealed class ResourceChangedNotificationRequest<TModel> : ResourceChangedNotificationRequest
        where TModel : class, IModel<string>
    {
        public ResourceChangedNotificationRequest(ResourceChangedNotificationPayload<TModel> payload, TimeSpan? timeToLive = null, string referenceId = null)
            : this("portos.resources.changed", payload, timeToLive, referenceId)
        {
        }

        public ResourceChangedNotificationRequest(DateTime createdAt, ResourceChangedNotificationPayload<TModel> payload, TimeSpan? timeToLive = null, string referenceId = null)
            : this("portos.resources.changed", createdAt, payload, timeToLive, referenceId)
        {
        }

        public ResourceChangedNotificationRequest(string eventName, ResourceChangedNotificationPayload<TModel> payload, TimeSpan? timeToLive = null, string referenceId = null)
            : this(eventName, DateTime.UtcNow, payload, timeToLive, referenceId)
        {
        }

        /// <summary>
        /// Passes the typed payload on as the base payload type, and uses the given time as is,
        /// with no conversion to UTC.
        /// </summary>
        public ResourceChangedNotificationRequest(string eventName, DateTime createdAt, ResourceChangedNotificationPayload<TModel> payload, TimeSpan? timeToLive = null, string referenceId = null)
            : base(eventName, createdAt, payload, timeToLive, referenceId)
        {
        }
    }
}
