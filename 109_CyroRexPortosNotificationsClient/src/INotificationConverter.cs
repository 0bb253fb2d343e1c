/*
 * Lets a caller check whether a notification can be converted and then convert it. The generic
 * form narrows the result to TNotification.
 */
namespace CyroRex.Portos.Notifications.Client
{
    using System;

    public interface INotificationConverter
    {
        bool CanConvert(Notification notification);

        Notification Convert(Notification notification);
    }

    public interface INotificationConverter<TNotification> : INotificationConverter
    {
        new TNotification Convert(Notification notification);
    }
}
