/*
 * Models resource-change notifications and turns the untyped form into a typed form whose payload
 * holds resources of type T. If the object is already the requested typed instance, it is returned
 * as is. Otherwise the notification is rebuilt field by field, and its payload is converted by the
 * companion payload method, which casts each resource to T. The typed subclass hides the inherited
 * Payload with a typed property.
 */
using CyroRex.Collections.Extensions;
using CyroRex.Portos.Core.Interfaces;
using CyroRex.Portos.Core.Models;
using System;
using System.Linq;

namespace CyroRex.Portos.Notifications.Client
{
    public static class ResourceChangedNotificationExtensions
    {
        public static ResourceChangedNotification<T> ToResourceChangedNotification<T>(this ResourceChangedNotification self)
            where T : class, IResource
        {
            if (self is null)
                throw new ArgumentNullException(nameof(self));

            // An object already typed for T comes back unchanged, with no copy.
            if (self is ResourceChangedNotification<T> converted)
                return converted;

            var payload = self
                .Payload
                .ToResourceChangedNotificationPayload<T>();

            // Every header field is copied unchanged; only the payload changes type.
            converted = new ResourceChangedNotification<T>(
                self.EventName,
                self.Sender,
                self.CreatedAt,
                self.ExpiresAt,
                self.ReferenceId,
                payload);

            return converted;
        }

        public static ResourceChangedNotificationPayload<T> ToResourceChangedNotificationPayload<T>(this ResourceChangedNotificationPayload self)
            where T : class, IResource
        {
            if (self is ResourceChangedNotificationPayload<T> converted)
                return converted;

            // ResourceInfo and Resources may be null, and they stay null in the converted payload.
            var resourceInfo = (self
                .ResourceInfo)
                ?.ToReadOnlyCollection();

            // Each resource is cast to T, so an element of another type throws
            // InvalidCastException when ToList runs.
            var resources = (self
                .Resources)
                ?.Select(i => (T)i)
                .ToList();

            converted = new ResourceChangedNotificationPayload<T>(
                self.User,
                self.ResourceName,
                self.ResourceAction,
                resourceInfo,
                resources);

            return converted;
        }
    }


    public class ResourceChangedNotification : Notification<ResourceChangedNotificationPayload>
    {
        public ResourceChangedNotification(
            string eventName,
            NotificationSender? sender,
            DateTime createdAt,
            DateTime? expiresAt,
            string? referenceId,
            ResourceChangedNotificationPayload payload)
            
                : base(
                    eventName,
                    sender,
                    createdAt,
                    expiresAt,
                    referenceId,
                    payload)
        {
        }
    }
    
    public sealed class ResourceChangedNotification<T>
        : ResourceChangedNotification
            where T : class, IResource
    {
        public ResourceChangedNotification(
            string eventName,
            NotificationSender? sender,
            DateTime createdAt,
            DateTime? expiresAt,
            string? referenceId,
            ResourceChangedNotificationPayload<T> payload)

                : base(
                    eventName,
                    sender,
                    createdAt,
                    expiresAt,
                    referenceId,
                    payload)
        {
            this.Payload = payload.NotNull();
        }

        /// <summary>
        /// Hides the inherited Payload. The static type of the reference decides which property is
        /// read: the typed one here, the base one through a ResourceChangedNotification reference.
        /// </summary>
        public new ResourceChangedNotificationPayload<T> Payload { get; }
    }
}
