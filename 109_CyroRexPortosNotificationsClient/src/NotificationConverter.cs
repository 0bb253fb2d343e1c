/*
 * Base for typed converters. The explicit non-generic Convert forwards to the typed one, so the
 * provider can use every converter in the same way.
 */
namespace CyroRex.Portos.Notifications.Client;

public abstract class NotificationConverter<TNotification> : INotificationConverter<TNotification>
    where TNotification : Notification
{
    public abstract bool CanConvert(Notification notification);

    public abstract TNotification Convert(Notification notification);

    Notification INotificationConverter.Convert(Notification notification)
    {
        return Convert(notification);
    }
}
