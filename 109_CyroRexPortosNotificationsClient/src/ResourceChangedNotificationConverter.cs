/*
 * Turns a generic notification whose event name is the resource-changed event into a
 * ResourceChangedNotification. The payload is deserialized directly, and the other fields are
 * copied unchanged.
 */
using CyroRex.Portos.Core.Interfaces;
using CyroRex.Portos.Core.Models;

namespace CyroRex.Portos.Notifications.Client;

public class ResourceChangedNotificationConverter : NotificationConverter<ResourceChangedNotification>
{
    public static ResourceChangedNotificationConverter Instance { get; } = new ResourceChangedNotificationConverter();

    /// <summary>
    /// Matching is ordinal and case-sensitive, and a null notification gives false.
    /// </summary>
    public override bool CanConvert(Notification notification) =>
        notification is not null &&
        string.Equals(notification.EventName, "portos.resources.changed");

    public override ResourceChangedNotification Convert(Notification notification)
    {
        if (notification is null)
        {
            throw new ArgumentNullException(nameof(notification));
        }

        // Unlike the license converter, there is no DTO step here: the payload type is
        // deserialized as it is.
        var payload = notification.Payload.GetValue(CreateResourceChangedNotificationPayload);

        return new(
            notification.EventName,
            notification.Sender,
            notification.CreatedAt,
            notification.ExpiresAt,
            notification.ReferenceId,
            payload);
    }

    /// <summary>
    /// Used only as the factory that Convert passes to GetValue.
    /// </summary>
    private ResourceChangedNotificationPayload CreateResourceChangedNotificationPayload(IValueProvider valueProvider)
    {
        return valueProvider.Deserialize<ResourceChangedNotificationPayload>();
    }
}
