/*
 * Holds the serializer and resource type mappings used for resource payloads. Mappings starts as
 * an empty list that callers fill in place.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace CyroRex.Portos.Notifications.AspNetCoreSignalR.Server
{
    public sealed class NotificationResourcesJsonSerializationOptions
    {
        public NotificationResourcesJsonSerializationOptions()
        {
            this.Mappings = new List<ResourceTypeMapping>();
        }

        public JsonSerializer Serializer { get; set; }

        public IList<ResourceTypeMapping> Mappings { get; }
    }
}
