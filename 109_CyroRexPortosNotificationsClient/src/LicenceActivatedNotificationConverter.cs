/*
 * Turns a generic Notification into a typed LicenceActivatedNotification. CanConvert selects
 * notifications by event name. Convert copies the envelope fields and builds the payload from the
 * notification's raw payload. Convert does not recheck the event name, so callers should test
 * CanConvert first.
 */
using CyroRex.mPOS.Core.DTOs;
using CyroRex.mPOS.Core.Models;
using System;

namespace CyroRex.Portos.Notifications.Client
{
    public class LicenceActivatedNotificationConverter
        : NotificationConverter<LicenceActivatedNotification>
    {
        /// <summary>
        /// The class declares no fields, so this single shared instance can be reused.
        /// </summary>
        public static LicenceActivatedNotificationConverter Instance { get; } = new LicenceActivatedNotificationConverter();

        public override bool CanConvert(
            Notification notification)
        {
            // Matching is ordinal and case-sensitive, so only the exact event name
            // "portos.licence.activated" qualifies. A null notification gives false rather than
            // throwing.
            return notification is not null &&
                string.Equals(
                    notification.EventName,
                    "portos.licence.activated");
        }

        public override LicenceActivatedNotification Convert(
            Notification notification)
        {
            if (notification is null) throw new ArgumentNullException(nameof(notification));

            // The private factory below is passed as a callback and receives an IValueProvider.
            var payload = notification.Payload.GetValue(CreateLicenceActivatedNotificationPayload);

            return new LicenceActivatedNotification(
                notification.EventName,
                notification.Sender,
                notification.CreatedAt,
                notification.ExpiresAt,
                notification.ReferenceId,
                payload);
        }

        private ProductLicence CreateLicenceActivatedNotificationPayload(
            IValueProvider valueProvider)
        {
            // The payload is read as the DTO and then mapped with ToModel, so the result carries
            // the model rather than the DTO.
            var dto = valueProvider.Deserialize<ProductLicenceDto>();
            return dto.ToModel();
        }
    }
}
