/*
 * Checks a Portos identity against environments and users. The environment is derived from
 * DeviceEnvironmentName and matched against a flags set, authentication is enforced by throwing,
 * and the BelongsTo overloads compare the identity's names with a user's.
 */
namespace CyroRex.Portos.Core.Models.Security
{
    using System;
    using System.Security.Principal;
    using CyroRex.Portos.Core.Exceptions;
    using CyroRex.Portos.Core.Helpers;

    public static class IIdentityExtensions
    {
        /// <summary>
        /// Throws UnauthenticatedException for an unauthenticated identity before the environment
        /// is read. None is ruled out explicitly, so an identity without a resolvable environment
        /// never matches; otherwise the result is true when the current flag is set in the desired
        /// mask, e.g. a mask combining two environments matches an identity in either one.
        /// </summary>
        public static bool IsInEnvironment(this IPortosIdentity self, Envs desiredEnvironments)
        {
            if (self == null)
            {
                throw new ArgumentNullException(nameof(self));
            }

            self.RequireAuthentication();

            var currentEnvironment = self.GetEnvironmentOrDefault();

            return currentEnvironment != Envs.None
                && desiredEnvironments.HasFlag(currentEnvironment);
        }

        public static Envs GetEnvironmentOrDefault(this IPortosIdentity self)
        {
            if (self == null)
            {
                throw new ArgumentNullException(nameof(self));
            }

            string environmentName = self.DeviceEnvironmentName;

            // A null or empty name short-circuits to None without consulting EnvsHelper.
            if (string.IsNullOrEmpty(environmentName))
            {
                return Envs.None;
            }

            return EnvsHelper.GetEnvironmentOrDefault(environmentName);
        }

        public static void RequireAuthentication(this IIdentity identity)
        {
            if (identity == null)
            {
                throw new ArgumentNullException(nameof(identity));
            }

            if (!identity.IsAuthenticated)
            {
                throw new UnauthenticatedException();
            }
        }

        public static bool BelongsTo(this IPortosIdentity identity, UserInfo user)
        {
            if (identity == null)
            {
                throw new ArgumentNullException(nameof(identity));
            }

            if (user is null)
            {
                throw new ArgumentNullException(nameof(user));
            }

            // Unlike RequireAuthentication this throws InvalidOperationException; the match is an
            // ordinal, case-sensitive user name comparison.
            if (!identity.IsAuthenticated)
            {
                throw new InvalidOperationException("Identity is unknown.");
            }

            return identity.UserName == user.UserName;
        }

        public static bool BelongsTo(this IPortosIdentity identity, UserIdentity user)
        {
            if (identity == null)
            {
                throw new ArgumentNullException(nameof(identity));
            }

            if (user is null)
            {
                throw new ArgumentNullException(nameof(user));
            }

            // This overload does no authentication check and needs both user name and device name
            // to match exactly.
            return identity.UserName == user.UserName
                && identity.DeviceName == user.DeviceName;
        }
    }
}
