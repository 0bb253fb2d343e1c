/*
 * Immutable notification record: event name, sender, creation and optional expiry time, reference
 * id and payload. Create builds one from a request and turns its time-to-live into an absolute
 * expiry. From copies an existing notification, optionally passing the payload through a
 * transformer. IsExpired compares the expiry with a given time or the current UTC time.
 */
using CyroRex.Portos.Core.Interfaces;
using System;

namespace CyroRex.Portos.Notifications
{
    public class Notification
    {
        public Notification(
            string eventName,
            NotificationSender sender,
            DateTime createdAt,
            DateTime? expiresAt,
            string referenceId,
            NotificationPayload payload)
        {
            this.EventName = eventName;
            // Sender and payload are required, while event name and reference id may be null.
            this.Sender = sender ?? throw new ArgumentNullException(nameof(sender));
            this.CreatedAt = createdAt;
            this.ExpiresAt = expiresAt;
            this.ReferenceId = referenceId;
            this.Payload = payload ?? throw new ArgumentNullException(nameof(payload));
        }

        public string EventName { get; }

        public NotificationSender Sender { get; }

        public DateTime CreatedAt { get; }

        public DateTime? ExpiresAt { get; }

        public string ReferenceId { get; }

        public NotificationPayload Payload { get; }

        public static Notification From(Notification notification)
        {
            // The identity transformer makes the copy share the same payload object.
            return From(notification, (payload) => payload);
        }

        public static Notification From(Notification notification, Func<NotificationPayload, NotificationPayload> payloadTransformer)
        {
            if (notification is null)
            {
                throw new ArgumentNullException(nameof(notification));
            }

            if (payloadTransformer is null)
            {
                throw new ArgumentNullException(nameof(payloadTransformer));
            }

            // The result goes straight to the constructor, so a transformer returning null causes
            // an ArgumentNullException there.
            var payload = payloadTransformer(notification.Payload);

            return new Notification(notification.EventName, notification.Sender, notification.CreatedAt, notification.ExpiresAt, notification.ReferenceId, payload);
        }

        public bool IsExpired()
        {
            return this.IsExpired(DateTime.UtcNow);
        }

        public bool IsExpired(DateTime now)
        {
            if (!this.ExpiresAt.HasValue)
            {
                return false;
            }

            // Both sides are brought to UTC so local and UTC times compare correctly, and a value
            // of Unspecified kind is treated as local. An expiry equal to now counts as expired.
            return this.ExpiresAt.Value.ToUniversalTime() <= now.ToUniversalTime();
        }
        
        public static Notification Create(NotificationSender sender, NotificationRequestBase request)
        {
            if (request is null)
            {
                throw new ArgumentNullException(nameof(request));
            }

            DateTime? expiresAt = null;

            // Example: a TTL of 30 s with CreatedAt 12:00:00 expires at 12:00:30. A null,
            // infinite, zero or negative TTL leaves expiresAt null, so the notification never
            // expires.
            if (request.TimeToLive.HasValue &&
                request.TimeToLive != System.Threading.Timeout.InfiniteTimeSpan &&
                request.TimeToLive.Value.TotalMilliseconds > 0)
            {
                expiresAt = request.CreatedAt.Add(request.TimeToLive.Value);
            }

            var notificationPayload = new NotificationPayload(ValueContainer.CreateFromValue(request.Payload));

            return new Notification(request.EventName, sender, request.CreatedAt, expiresAt,
                request.ReferenceId, notificationPayload);
        }
    }
}
