using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using CyroRex.mPOS.Core.Events;
using CyroRex.mPOS.Core.Interfaces;
#if PORTOS_CORE
using CyroRex.Portos.Core.Models;
#else
using IResource = CyroRex.Data.IModel<string>;
#endif
using System;
using System.Collections.Generic;
using System.Linq;

namespace CyroRex.Portos.Notifications.AspNetCoreSignalR.DTOs
{
    /// <summary>
    /// Wire shape for a resource change payload; the resources are raw JSON objects that the caller
    /// converts.
    /// </summary>
    [JsonObject(MemberSerialization.OptIn)]
    internal class ResourceChangedNotificationPayloadDTO
    {
        [JsonProperty(PropertyName = "u")]
        public UserIdentityDTO? User { get; set; }

        [JsonProperty(PropertyName = "n")]
        public string? ResourceName { get; set; }

        /// <summary>
        /// The action travels as 1, 2 or 3 for Create, Update or Delete; a missing "a" reads as 0
        /// and is rejected on conversion.
        /// </summary>
        [JsonProperty(PropertyName = "a")]
        public int ResourceAction { get; set; }

        [JsonProperty(PropertyName = "i")]
        public List<ResourceInfoDTO>? ResourceInfo { get; set; }

        [JsonProperty(PropertyName = "r")]
        public List<JObject>? Resources { get; set; }

        public ResourceChangedNotificationPayload ToModel()
        {
            // Without a converter every resource would become null, so a payload that carries
            // resources is refused here.
            if (this.Resources?.Count > 0)
                throw new InvalidOperationException("Model contains resources. Use 'ToModel' with converter overload, to covert resources.");

            // Only reached when there are no resources, so the converter is never called.
            return ToModel(token => null);
        }

        public ResourceChangedNotificationPayload ToModel(Func<JObject, IResource?> converter)
        {
            if (converter is null)
                throw new ArgumentNullException(nameof(converter));

            CyroRex.mPOS.Core.Models.Security.UserIdentity? user = this.User?.ToUserIdentity();
            ResourceChangeAction action = ConvertToResourceChangeAction(this.ResourceAction);
            List<ResourceInfo>? infoList = this.ResourceInfo?.Select(i => i.ToResourceInfo()).ToList();
            // The converter may return null for an element; those nulls go into the array
            // unchanged.
            IResource[]? resources = this.Resources?.Select(converter).ToArray()!;

            return new ResourceChangedNotificationPayload(user, this.ResourceName!, action, infoList, resources!);
        }

        /// <summary>
        /// The converter is not checked for null; it is called only when the payload has resources.
        /// </summary>
        public static ResourceChangedNotificationPayloadDTO Create(ResourceChangedNotificationPayload payload, Func<IResource, JObject> converter)
        {
            if (payload is null)
                throw new ArgumentNullException(nameof(payload));

            UserIdentityDTO? user = UserIdentityDTO.Create(payload.User);
            int action = ConvertResourceChangeAction(payload.ResourceAction);
            List<ResourceInfoDTO>? infoList = payload.ResourceInfo?.Select(ResourceInfoDTO.Create).ToList();
            List<JObject>? resources = payload.Resources?.Select(converter).ToList()!;

            return new ResourceChangedNotificationPayloadDTO
            {
                User = user,
                ResourceName = payload.ResourceName,
                ResourceAction = action,
                ResourceInfo = infoList,
                Resources = resources
            };
        }

        private static int ConvertResourceChangeAction(ResourceChangeAction resourceAction)
        {
            // Only the three listed actions can be sent; any other value throws when serializing.
            switch (resourceAction)
            {
                case ResourceChangeAction.Created: return 1;
                case ResourceChangeAction.Updated: return 2;
                case ResourceChangeAction.Deleted: return 3;
                default:
                    throw new NotImplementedException();
            }
        }
        /// <exception cref="ArgumentOutOfRangeException">There is undefined value.</exception>
        private static ResourceChangeAction ConvertToResourceChangeAction(int value)
        {
            // Rejects codes outside 1 to 3, which also covers a missing field read as 0.
            switch (value)
            {
                case 1: return ResourceChangeAction.Created;
                case 2: return ResourceChangeAction.Updated;
                case 3: return ResourceChangeAction.Deleted;
                default:
                    throw new ArgumentOutOfRangeException(nameof(value));
            }
        }
    }
}
