using Newtonsoft.Json;
using CyroRex.mPOS.Core.Interfaces;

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

        public ResourceInfo ToResourceInfo() => new ResourceInfo(this.Id!, this.Name!, (uint?)this.Version);
        
        /// <summary>
        /// The info is not checked for null; a null element in the list throws here.
        /// </summary>
        public static ResourceInfoDTO Create(ResourceInfo info) => new ResourceInfoDTO
        {
            Id = info.Id,
            Name = info.Name,
            Version = (int?)info.Version
        };
    }
}
