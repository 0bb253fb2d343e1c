/*
 * Maps a PortosIdentity onto a SessionIdentity, with DeviceEnvironmentName filling EnvName; a null
 * receiver throws NullReferenceException.
 */
using CyroRex.mPOS.API.Infrastructure.Models;
using CyroRex.mPOS.Core.Models.Security;

namespace CyroRex.mPOS.API.Infrastructure.Extensions
{
    public static class IdentityExtensions
    {
        public static SessionIdentity ToSessionIdentity(this PortosIdentity self)
        {
            return new SessionIdentity(self.UserName, self.DeviceName, self.DeviceEnvironmentName, self.AuthenticationType);
        }
    }
}
