using Newtonsoft.Json;
using CyroRex.mPOS.Core.Models.Security;

namespace CyroRex.Portos.Notifications.AspNetCoreSignalR.DTOs
{
    /// <summary>
    /// Identity inside a resource change payload. Unlike NotificationSenderUserIdentityDTO, none of
    /// its fields is required.
    /// </summary>
    [JsonObject(MemberSerialization.OptIn)]
    internal sealed class UserIdentityDTO
    {
        public UserIdentityDTO() { }
        /// <summary>
        /// Gets or sets user name.
        /// </summary>
        [JsonProperty(PropertyName = "u")]
        public string? UserName { get; set; }
        /// <summary>
        /// Gets or sets device name.
        /// </summary>
        [JsonProperty(PropertyName = "d")]
        public string? DeviceName { get; set; }
        /// <summary>
        /// Gets or sets feature name.
        /// </summary>
        [JsonProperty(PropertyName = "f")]
        public string? FeatureName { get; set; }
        /// <summary>
        /// Creates <see cref="UserIdentity"/>.
        /// </summary>
#if PORTOS_CORE
        internal UserIdentity ToUserIdentity() => new UserIdentity(this.UserName!, this.FeatureName!, this.DeviceName!);
#else
        internal UserIdentity ToUserIdentity() => new UserIdentity(this.UserName!, this.DeviceName!);
#endif
        /// <summary>
        /// Creates <see cref="UserIdentityDTO"/>
        /// </summary>
        /// <param name="identity">User identity</param>
        /// <returns>Instance of <see cref="UserIdentityDTO"/>, if <paramref name="identity"/> is null <see langword="null"/>.</returns>
        public static UserIdentityDTO? Create(UserIdentity? identity)
        {
            // A missing identity gives no DTO, and the "u" key is then written as null.
            if (identity is null)
                return null;

            return new UserIdentityDTO
            {
                UserName = identity.UserName,
#if PORTOS_CORE
                FeatureName = identity.FeatureName,
#endif
                DeviceName = identity.DeviceName
            };
        }
    }
}
