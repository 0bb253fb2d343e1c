/*
 * Converts an identity into a UserIdentity from its user, feature and device names, after first
 * calling RequireAuthentication on it.
 */
using System.Security.Principal;

using CyroRex.Portos.Core.Models.Security;

namespace CyroRex.Portos.POS.Modules.Api.Services.Data {
    internal static class IPortosIdentityExtensions {
        public static UserIdentity ToUserIdentity(this IPortosIdentity self) {
            self.RequireAuthentication();
            return new UserIdentity(self.UserName, self.FeatureName, self.DeviceName);
        }
    }
}
