/*
 * Holds the wire form of a plain subscription request, which has only an event name under "e".
 * That key must be present and non-null when reading.
 */
using Newtonsoft.Json;
using System;

namespace CyroRex.Portos.Notifications.AspNetCoreSignalR.DTOs
{
    [JsonObject(MemberSerialization.OptIn)]
    public class NotificationEventSubscriptionRequestDTO
    {   
        /// <summary>
        /// Used by the deserializer.
        /// </summary>
        public NotificationEventSubscriptionRequestDTO() { }

        public NotificationEventSubscriptionRequestDTO(NotificationEventSubscriptionRequest request)
        {
            if(request is null)
                throw new ArgumentNullException(nameof(request));

            this.EventName = request.EventName;
        }

        [JsonProperty(PropertyName = "e", Required = Required.Always)]
        public string? EventName { get; set; }

        /// <summary>
        /// This method is non-virtual and is hidden in the derived DTO, so the static type of the
        /// reference decides which version runs.
        /// </summary>
        internal NotificationEventSubscriptionRequest ToModel() => new NotificationEventSubscriptionRequest(this.EventName!);
    }
}
