/*
 * Converts Notification values to and from JSON by going through NotificationDTO: writing builds a
 * DTO from the notification and serializes it, and reading deserializes a DTO and turns it back
 * into a notification. Instance is a shared converter.
 */
using System;
using Newtonsoft.Json;
using CyroRex.Portos.Notifications.AspNetCoreSignalR.DTOs;

namespace CyroRex.Portos.Notifications.AspNetCoreSignalR.Converters
{
    public sealed class NotificationJsonConverter : JsonConverter
    {
        public static NotificationJsonConverter Instance { get; } = new();

        /// <summary>
        /// Only the exact Notification type matches, not derived types.
        /// </summary>
        public override bool CanConvert(Type objectType)
            => objectType == typeof(Notification);

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
            => serializer.Deserialize<NotificationDTO>(reader)!.ToNotification();

        public override void WriteJson(JsonWriter writer, object? value, JsonSerializer serializer)
        {
            var dto = NotificationDTO.Create((Notification)value!);
            serializer.Serialize(writer, dto);
        }
    }
}
