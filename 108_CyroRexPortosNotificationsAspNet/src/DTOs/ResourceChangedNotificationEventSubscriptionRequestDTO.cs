/*
 * Extends the plain subscription DTO with a list of resources under "r". The constructor copies
 * the event name and maps each model resource to its DTO. ToModel maps them back.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CyroRex.Portos.Notifications.AspNetCoreSignalR.DTOs
{
    [JsonObject(MemberSerialization.OptIn)]
    public class ResourceChangedNotificationEventSubscriptionRequestDTO : NotificationEventSubscriptionRequestDTO
    { 
        public ResourceChangedNotificationEventSubscriptionRequestDTO() { }

        public ResourceChangedNotificationEventSubscriptionRequestDTO(ResourceChangedNotificationEventSubscriptionRequest request)
        {
            if (request is null)
                throw new ArgumentNullException(nameof(request));

            this.EventName = request.EventName;
            this.Resources = request.Resources
                                    .Select(i => new ResourceChangedNotificationEventSubscriptionRequestResourceDTO(i))
                                    .ToList();
        }

        /// <summary>
        /// With Required.Always, the "r" key must be present and not null when reading; an empty
        /// array is accepted.
        /// </summary>
        [JsonProperty(PropertyName = "r", Required = Required.Always)]
        public List<ResourceChangedNotificationEventSubscriptionRequestResourceDTO>? Resources { get; set; }

        /// <summary>
        /// This hides the base ToModel. Calling ToModel through a base-typed reference builds a
        /// plain request and drops the resources, which is why the converter calls it on the
        /// derived type.
        /// </summary>
        internal new ResourceChangedNotificationEventSubscriptionRequest ToModel()
        {
            // Resources is null only when the object was built in code without a list; that case
            // gives an empty list.
            List<ResourceChangedNotificationEventSubscriptionRequestResource>? resources = 
                this.Resources?.Select(i => i.ToModel()).ToList() ?? new List<ResourceChangedNotificationEventSubscriptionRequestResource>();

            return new ResourceChangedNotificationEventSubscriptionRequest(this.EventName!, resources);
        }
    }
}
