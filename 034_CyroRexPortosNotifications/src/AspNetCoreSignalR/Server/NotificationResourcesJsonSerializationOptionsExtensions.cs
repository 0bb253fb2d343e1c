/*
 * Adds the default resource type mappings to the options' Mappings list; AddNotifications calls it
 * before the user's configure action.
 */
namespace CyroRex.Portos.Notifications.AspNetCoreSignalR.Server
{
    public static class NotificationResourcesJsonSerializationOptionsExtensions
    {

        public static void AddDefaultMappings(this NotificationResourcesJsonSerializationOptions self)
        {
            self.Mappings.AddDefault();
        }
    }
}
