/*
 * Groups serialization settings. Its only group, Resources, is created here and edited in place
 * rather than replaced.
 */
namespace CyroRex.Portos.Notifications.AspNetCoreSignalR.Server
{
    public class NotificationServerSerializationOptions
    {
        public NotificationServerSerializationOptions()
        {
            this.Resources = new NotificationResourcesJsonSerializationOptions();
        }

        public NotificationResourcesJsonSerializationOptions Resources { get; }
    }
}
