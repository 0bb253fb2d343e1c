/*
 * Holds the wire shape of a notification, using short JSON keys. Create builds it from a
 * Notification, ToNotification turns it back into one, and IsExpired checks ExpiresAt against a
 * given time or the current UTC time.
 */
using Newtonsoft.Json;
using System;

namespace CyroRex.Portos.Notifications.AspNetCoreSignalR.DTOs
{
    /// <summary>
    /// With opt-in serialization, only members marked with JsonProperty reach the JSON, so the
    /// conversion methods and IsExpired stay out of it.
    /// </summary>
    [JsonObject(MemberSerialization.OptIn)]
    internal sealed class NotificationDTO
    {
        [JsonProperty(PropertyName = "e")]
        public string? EventName { get; set; }

        /// <summary>
        /// A system sender is stored as a null DTO by NotificationSenderDTO.Create, so "s" is
        /// written as an explicit null, and ToNotification reads null back as
        /// NotificationSender.System.
        /// </summary>
        [JsonProperty(PropertyName = "s", NullValueHandling = NullValueHandling.Include)]
        public NotificationSenderDTO? Sender { get; set; }

        /// <summary>
        /// A null reference id is left out of the JSON.
        /// </summary>
        [JsonProperty(PropertyName = "r", NullValueHandling = NullValueHandling.Ignore)]
        public string? ReferenceId { get; set; }

        [JsonProperty(PropertyName = "ca")]
        public DateTime CreatedAt { get; set; }

        /// <summary>
        /// With no expiry, the "ea" key is omitted, and it reads back as null.
        /// </summary>
        [JsonProperty(PropertyName = "ea", NullValueHandling = NullValueHandling.Ignore)]
        public DateTime? ExpiresAt { get; set; }

        [JsonProperty(PropertyName = "p", NullValueHandling = NullValueHandling.Include)]
        public NotificationPayloadDTO? Payload { get; set; }

        public Notification ToNotification()
        {
            // A missing or null "p" gives an empty payload instead of a null one.
            NotificationPayload payload = this.Payload?.ToModel() ?? new NotificationPayload();
            NotificationSender sender = this.Sender?.ToNotificationSender() ?? NotificationSender.System;
 
            // The event name is not checked; a null read from JSON is passed to the Notification
            // constructor as is.
            return new Notification(this.EventName!, sender, this.CreatedAt, this.ExpiresAt, this.ReferenceId, payload);
        }
        /// <summary>
        /// Creates <see cref="NotificationDTO"/> from notification.
        /// </summary>
        /// <param name="notification">Notification.</param>
        /// <returns>DTO.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="notification"/> is null.</exception>
        public static NotificationDTO Create(Notification notification)
        {
            if (notification is null)
                throw new ArgumentNullException(nameof(notification));

            NotificationSenderDTO? senderDTO = NotificationSenderDTO.Create(notification.Sender);
            NotificationPayloadDTO payloadDTO = NotificationPayloadDTO.Create(notification.Payload);

            return new NotificationDTO
            {
                EventName = notification.EventName,
                Sender = senderDTO,
                ReferenceId = notification.ReferenceId,
                CreatedAt = notification.CreatedAt,
                ExpiresAt = notification.ExpiresAt,
                Payload = payloadDTO
            };
        }
        /// <summary>
        /// Determines whether message has expired.
        /// </summary>
        /// <returns><c>true</c> if message is expired; otherwise, <c>false</c>.</returns>
        public bool IsExpired() => IsExpired(DateTime.UtcNow);
        /// <summary>
        /// Determines whether message has expired.
        /// </summary>
        /// <param name="now">Current date and time.</param>
        /// <returns>true if message is expired; else false.</returns>
        public bool IsExpired(DateTime now)
        {
            // A notification with no expiry never expires.
            if (this.ExpiresAt.HasValue == false)
                return false;

            // Both sides are converted to UTC, and a DateTime of unspecified kind is treated as
            // local time. Equality counts as expired: an expiry of 10:00 UTC checked at 10:00 UTC
            // returns true.
            return this.ExpiresAt.Value.ToUniversalTime() <= now.ToUniversalTime();
        }
    }
}
