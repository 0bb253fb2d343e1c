/*
 * Turns a generic notification whose event name is the license-activation event into a
 * LicenseActivatedNotification. The payload is deserialized through a product-license DTO, and the
 * remaining fields are copied unchanged.
 */
using CyroRex.Portos.Core.DTOs;
using CyroRex.Portos.Core.Models;

namespace CyroRex.Portos.Notifications.Client;

public class LicenseActivatedNotificationConverter : NotificationConverter<LicenseActivatedNotification>
{
    public static LicenseActivatedNotificationConverter Instance { get; } = new LicenseActivatedNotificationConverter();

    /// <summary>
    /// Matching is ordinal and case-sensitive, and a null notification yields false rather than
    /// throwing.
    /// </summary>
    public override bool CanConvert(Notification notification) =>
        notification is not null &&
        string.Equals(notification.EventName, "portos.licence.activated");

    public override LicenseActivatedNotification Convert(Notification notification)
    {
        if (notification is null)
        {
            throw new ArgumentNullException(nameof(notification));
        }

        // The factory below deserializes the payload as ProductLicenseDto and maps it to the
        // domain model through ToModel.
        var payload = notification.Payload.GetValue(CreateLicenseActivatedNotificationPayload);

        return new(
            notification.EventName,
            notification.Sender,
            notification.CreatedAt,
            notification.ExpiresAt,
            notification.ReferenceId,
            payload);
    }

    private ProductLicense CreateLicenseActivatedNotificationPayload(IValueProvider valueProvider)
    {
        return valueProvider.Deserialize<ProductLicenseDto>().ToModel();
    }
}
