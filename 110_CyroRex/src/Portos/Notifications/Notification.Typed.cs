/*
 * Wraps a notification so its payload reads as a T. The constructors either wrap a T as an
 * original value through NotificationPayload.FromValue or take a ready payload. Payload converts
 * through GetValue<T> on each read, and Create turns an untyped notification into a typed one.
 */
using CyroRex.Portos.Core.Interfaces;
using System;

namespace CyroRex.Portos.Notifications
{
    public class Notification<T> : Notification
    {
        public Notification(string eventName, NotificationSender sender, DateTime createdAt, DateTime? expiresAt, string referenceId, T payload)
            : this(eventName, sender, createdAt, expiresAt, referenceId, NotificationPayload.FromValue(payload))
        {
        }

        public Notification(string eventName, NotificationSender sender, DateTime createdAt, DateTime? expiresAt, string referenceId, NotificationPayload payload)
            : base(eventName, sender, createdAt, expiresAt, referenceId, payload)
        {
        }

        public new virtual T Payload => base.Payload.GetValue<T>();

        public static Notification<T> Create(Notification notification)
        {
            if (notification is null)
            {
                throw new ArgumentNullException(nameof(notification));
            }

            // Converting here means the new notification holds the T as its original value, so
            // later Payload reads take the original-value path.
            var payload = notification.Payload.GetValue<T>();

            return new Notification<T>(notification.EventName, notification.Sender, notification.CreatedAt, notification.ExpiresAt,
                notification.ReferenceId, payload);
        }
    }
}
