using Newtonsoft.Json;
using System;

namespace CyroRex.Portos.Notifications.AspNetCoreSignalR.DTOs
{
    [JsonObject(MemberSerialization.OptIn)]
    public sealed class NotificationSenderUserIdentityDTO
    {
        /// <summary>
        /// Parameterless constructor used by the JSON deserializer.
        /// </summary>
        public NotificationSenderUserIdentityDTO() { }
        /// <summary>
        /// Create new instance.
        /// </summary>
        /// <param name="user">User.</param>
        /// <exception cref="ArgumentNullException"><paramref name="user"/> is null.</exception>
        public NotificationSenderUserIdentityDTO(CyroRex.mPOS.Core.Models.Security.UserIdentity user)
        {
            if (user is null)
                throw new ArgumentNullException(nameof(user));

            this.UserName = user.UserName;
            this.DeviceName = user.DeviceName;
#if PORTOS_CORE
            this.FeatureName = user.FeatureName;
#endif
        }

        /// <summary>
        /// Gets or sets user.
        /// </summary>
        [JsonProperty(PropertyName = "u", Required = Required.Always)]
        public string? UserName { get; set; }
        /// <summary>
        /// Gets or sets device name.
        /// </summary>
        [JsonProperty(PropertyName = "d", Required = Required.Always)]
        public string? DeviceName { get; set; }
        /// <summary>
        /// Gets or sets feature name.
        /// </summary>
        [JsonProperty(PropertyName = "f")]
        public string? FeatureName { get; set; }
        /// <summary>
        /// Creates <see cref="Core.Models.Security.UserIdentity"/>.
        /// </summary>
        /// <returns>User identity.</returns>
#if PORTOS_CORE
        public CyroRex.mPOS.Core.Models.Security.UserIdentity ToUserIdentity() => new CyroRex.mPOS.Core.Models.Security.UserIdentity(this.UserName!, this.FeatureName, this.DeviceName!);
#else
        public CyroRex.mPOS.Core.Models.Security.UserIdentity ToUserIdentity() => new CyroRex.mPOS.Core.Models.Security.UserIdentity(this.UserName!, this.DeviceName!);
#endif
    }
}
