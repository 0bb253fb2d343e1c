using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using CyroRex.mPOS.Core.Interfaces;
#if PORTOS_CORE
using CyroRex.Portos.Core.Models;
#else
using IResource = CyroRex.Data.IModel<string>;
#endif
using CyroRex.Portos.Notifications.AspNetCoreSignalR.DTOs;
using System;

namespace CyroRex.Portos.Notifications.AspNetCoreSignalR.Converters
{
    public class ResourceChangedNotificationPayloadConverter : JsonConverter
    {
        private readonly ITypeMappingProvider typeMappingProvider;
        private readonly JsonSerializer resourceSerializer;

        public ResourceChangedNotificationPayloadConverter(ITypeMappingProvider typeMappingProvider, JsonSerializer resourceSerializer)
        {
            this.typeMappingProvider = typeMappingProvider ?? throw new ArgumentNullException(nameof(typeMappingProvider));
            this.resourceSerializer = resourceSerializer ?? throw new ArgumentNullException(nameof(resourceSerializer));
        }

        /// <summary>
        /// Accepts the non-generic payload and any closed form of the generic one.
        /// </summary>
        public override bool CanConvert(Type objectType)
        {
            return objectType == typeof(ResourceChangedNotificationPayload)
                || (objectType.IsGenericType && objectType.GetGenericTypeDefinition() == typeof(ResourceChangedNotificationPayload<>));
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            // The DTO is read with the outer serializer; only the nested records use
            // resourceSerializer below.
            ResourceChangedNotificationPayloadDTO resourceNotificationPayload = serializer.Deserialize<ResourceChangedNotificationPayloadDTO>(reader);
            ResourceTypeMapping resourceTypeMapping = GetResourceTypeMapping(resourceNotificationPayload.ResourceName);

            // A null Resources list skips the element converter, so nothing is looked up or
            // converted per item and the model takes the parameterless ToModel path.
            ResourceChangedNotificationPayload model = resourceNotificationPayload.Resources != null
                 ? resourceNotificationPayload.ToModel(jToken => (IResource)resourceTypeMapping.Converter.ConvertBack(((JToken)jToken).ToObject(resourceTypeMapping.DestinationType, resourceSerializer)))
                 : resourceNotificationPayload.ToModel();

            // For a generic target the result is rebuilt through the static Create of the closed
            // generic type, closed over the mapping's SourceType rather than objectType's own
            // argument.
            return (objectType.IsGenericType && objectType.GetGenericTypeDefinition() == typeof(ResourceChangedNotificationPayload<>))
                ? typeof(ResourceChangedNotificationPayload<>)
                    .MakeGenericType(resourceTypeMapping.SourceType)
                        .GetMethod("Create").Invoke(null, new object[] { model })
                : model;
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            if (value == null)
            {
                writer.WriteNull();
                return;
            }

            ResourceChangedNotificationPayload resourceNotificationPayload = (ResourceChangedNotificationPayload)value;
            ResourceTypeMapping mapping = GetResourceTypeMapping(resourceNotificationPayload.ResourceName);

            // Each record goes through the mapping's converter first, then becomes a JObject via
            // resourceSerializer, so record settings stay apart from the outer serializer's.
            ResourceChangedNotificationPayloadDTO dto = ResourceChangedNotificationPayloadDTO
                .Create(resourceNotificationPayload, m => JObject.FromObject(mapping.Converter.Convert(m), resourceSerializer));

            serializer.Serialize(writer, dto);
        }

        /// <summary>
        /// Throws JsonSerializationException for an unmapped name, so an unknown resource fails
        /// serialization with a message naming it instead of a null mapping surfacing later.
        /// </summary>
        private ResourceTypeMapping GetResourceTypeMapping(string resourceName)
        {
            ResourceTypeMapping resourceTypeMapping = typeMappingProvider.FindByResourceName(resourceName);
            if (resourceTypeMapping == null)
            {
                throw new JsonSerializationException($"No mapping was found for resource '{resourceName}'.");
            }
            return resourceTypeMapping;
        }
    }
}
