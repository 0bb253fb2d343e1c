using Newtonsoft.Json;
#if PORTOS_CORE
using CyroRex.Portos.Core.Models;
#else
using CyroRex.mPOS.Core.Interfaces;
#endif

namespace CyroRex.Portos.Notifications.AspNetCoreSignalR.DTOs
{
    [JsonObject(MemberSerialization.OptIn)]
    internal class ResourceInfoDTO
    {
        public ResourceInfoDTO() { }
        [JsonProperty(PropertyName = "i")]
        public string? Id { get; set; }

        [JsonProperty(PropertyName = "n")]
        public string? Name { get; set; }

        /// <summary>
        /// Null when the resource has no version.
        /// </summary>
        [JsonProperty(PropertyName = "v")]
        public int? Version { get; set; }

#if PORTOS_CORE
        public ResourceInfo ToResourceInfo() => new ResourceInfo(this.Name!, this.Id, this.Version);
#else
        public ResourceInfo ToResourceInfo() => new ResourceInfo(this.Id!, this.Name!, (uint?)this.Version);
#endif
        
        /// <summary>
        /// The info is not checked for null; a null element in the list throws here.
        /// </summary>
        public static ResourceInfoDTO Create(ResourceInfo info) => new ResourceInfoDTO
        {
            Id = info.Id,
            Name = info.Name,
#if PORTOS_CORE
            Version = info.Version
#else
            Version = (int?)info.Version
#endif
        };
    }
}
