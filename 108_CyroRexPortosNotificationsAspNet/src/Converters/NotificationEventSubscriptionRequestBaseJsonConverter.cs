/*
 * Reads and writes subscription requests as JSON by mapping each model type to its DTO. When the
 * declared type is the request base, the JSON is read twice: first as a plain request to learn the
 * event name, then again as the resource-changed DTO if the name matches. The JSON is buffered in
 * a JObject so that second read is possible. For concrete declared types, the matching DTO is read
 * directly. On write, the runtime type of the model picks the DTO.
 */
using CyroRex.Portos.Notifications.AspNetCoreSignalR.DTOs;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;

namespace CyroRex.Portos.Notifications.AspNetCoreSignalR.Converters
{
    public sealed class NotificationEventSubscriptionRequestBaseJsonConverter : JsonConverter
    {
        public static NotificationEventSubscriptionRequestBaseJsonConverter Instance { get; } = new NotificationEventSubscriptionRequestBaseJsonConverter();
        
        public override bool CanConvert(Type objectType) => typeof(NotificationEventSubscriptionRequestBase).IsAssignableFrom(objectType);

        public override object ReadJson(JsonReader reader, Type objectType, object? existingValue, JsonSerializer serializer)
        {
            if (objectType == typeof(NotificationEventSubscriptionRequestBase))
            {
                // The source reader can be consumed only once, so the object is loaded into memory
                // here to allow it to be read again below.
                JObject jObject = JObject.Load(reader);
                // "e" is required in the DTO, so JSON without an event name throws at this point.
                NotificationEventSubscriptionRequest request = jObject.ToObject<NotificationEventSubscriptionRequestDTO>(serializer)!.ToModel();
                // A fresh reader is needed because `reader` is now past the object.
                JsonReader jReader = jObject.CreateReader();

                return Deserialize(request, jReader, serializer);
            }
            if (objectType == typeof(NotificationEventSubscriptionRequest))
            {
                return serializer.Deserialize<NotificationEventSubscriptionRequestDTO>(reader)!.ToModel();
            }
            if (objectType == typeof(ResourceChangedNotificationEventSubscriptionRequest))
            {
                return serializer.Deserialize<ResourceChangedNotificationEventSubscriptionRequestDTO>(reader)!.ToModel();
            }

            // Any other subclass of the request base ends here.
            throw new NotImplementedException($"Deserialization of '{objectType.FullName}' is not implemented.");
        }

        private NotificationEventSubscriptionRequestBase Deserialize(NotificationEventSubscriptionRequestBase request, JsonReader reader, JsonSerializer serializer)
        {
            // This is an ordinal, case-sensitive match; any other event name keeps the plain
            // request that was already built.
            if (string.Equals(request.EventName, "portos.resources.changed"))
            {
                return serializer.Deserialize<ResourceChangedNotificationEventSubscriptionRequestDTO>(reader)!.ToModel();
            }

            return request;
        }

        public override void WriteJson(JsonWriter writer, object? value, JsonSerializer serializer)
        {
            // A null value is written as JSON null before the cast below is attempted.
            if (value is null)
            {
                writer.WriteNull();
                return;
            }

            // A value outside the request hierarchy throws an InvalidCastException here.
            NotificationEventSubscriptionRequestBase request = (NotificationEventSubscriptionRequestBase)value!;
            object dto;

            if (request is NotificationEventSubscriptionRequest nativeRequest)
            {
                dto = new NotificationEventSubscriptionRequestDTO(nativeRequest);
            }
            else if (request is ResourceChangedNotificationEventSubscriptionRequest resourceChangedRequest)
            {
                dto = new ResourceChangedNotificationEventSubscriptionRequestDTO(resourceChangedRequest);
            }
            else
            {
                throw new NotImplementedException($"Serialization of '{request.GetType().FullName}' is not implemented.");
            }

            serializer.Serialize(writer, dto);
        }
    }
}
