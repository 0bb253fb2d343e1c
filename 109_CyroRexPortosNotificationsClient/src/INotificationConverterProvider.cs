/*
 * Finds a converter for a notification; the result may be null, so callers must check it.
 */
namespace CyroRex.Portos.Notifications.Client
{
    public interface INotificationConverterProvider
    {
        INotificationConverter? Find(Notification notification);
    }
}
