/*
 * Holds one resource entry of a subscription: a required name under "n" and an optional list of
 * change actions under "a". ToModel converts it to the model with an action array.
 */
using CyroRex.Portos.Core.Events;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CyroRex.Portos.Notifications.AspNetCoreSignalR.DTOs
{
    [JsonObject(MemberSerialization.OptIn)]
    public class ResourceChangedNotificationEventSubscriptionRequestResourceDTO
    {
        [JsonProperty(PropertyName = "n", Required = Required.Always)]
        public string? Name { get; set; }

        [JsonProperty(PropertyName = "a")]
        public List<ResourceChangeAction>? Action { get; set; }

        public ResourceChangedNotificationEventSubscriptionRequestResourceDTO() { }

        public ResourceChangedNotificationEventSubscriptionRequestResourceDTO(ResourceChangedNotificationEventSubscriptionRequestResource resource)
        {
            if (resource is null)
                throw new ArgumentNullException(nameof(resource));

            this.Name = resource.Name;
            // A null action list stays null here, so "a" is written as null.
            this.Action = resource.Action?.ToList();
        }

        internal ResourceChangedNotificationEventSubscriptionRequestResource ToModel()
        {
            // A missing or null action list becomes an empty array. For example, {"n":"x"} gives
            // resource "x" with zero actions, the same result as "a":[].
            List<ResourceChangeAction> actionList = this.Action ?? new List<ResourceChangeAction>();

            return new ResourceChangedNotificationEventSubscriptionRequestResource(this.Name!, actionList.ToArray());
        }
    }
}
