/*
 * Serializes NotificationPayloadDTO to JSON and reads it back. Reading loads the whole current
 * token and wraps it, together with the serializer, in a JsonTokenValueProvider, so conversion to
 * a concrete type is deferred. Writing emits null when the payload is missing or has no value.
 */
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using CyroRex.Portos.Notifications.AspNetCoreSignalR.DTOs;

namespace CyroRex.Portos.Notifications.AspNetCoreSignalR.Converters
{
    public sealed class NotificationPayloadDTOJsonConverter : JsonConverter
    {
        public override bool CanConvert(Type objectType)
            => objectType == typeof(NotificationPayloadDTO);

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
            => new NotificationPayloadDTO( new JsonTokenValueProvider(JToken.ReadFrom(reader), serializer));

        public override void WriteJson(JsonWriter writer, object? value, JsonSerializer serializer)
        {
            var dto = (NotificationPayloadDTO?)value;
            if (dto == null || !dto.HasValue)
            {
                writer.WriteNull();
                return;
            }
            // When an original value is present, the serializer writes it, and this takes priority
            // over the value provider's own serialization.
            if (dto.OriginalValueContainer.HasValue)
            {
                serializer.Serialize(writer, dto.OriginalValueContainer.Value);
            }
            else
            {
                dto.ValueProvider.Serialize(writer);
            }
        }
    }
}
