/*
 * A flat copy of a session identity's user, device, environment and authentication type, converted
 * to and from the SessionIdentity model.
 */
using System;

using CyroRex.mPOS.API.Infrastructure.Models;

namespace CyroRex.mPOS.API.Infrastructure.DTOs
{
    public sealed class SessionIdentityDto
    {
        public string UserName { get; set; }

        public string DeviceName { get; set; }

        public string EnvName { get; set; }

        public string AuthenticationType { get; set; }

        public SessionIdentity ToModel()
        {
            // The arguments follow the constructor's order of user, device, environment and
            // authentication type. Since all four are strings, swapping two would still compile.
            return new SessionIdentity(this.UserName, this.DeviceName, this.EnvName, this.AuthenticationType);
        }

        public static SessionIdentityDto Create(SessionIdentity identity)
        {
            if (identity == null) throw new ArgumentNullException(nameof(identity));

            return new SessionIdentityDto() {
                UserName = identity.UserName,
                DeviceName = identity.DeviceName,
                EnvName = identity.EnvName,
                AuthenticationType = identity.AuthenticationType,
            };
        }
    }
}
