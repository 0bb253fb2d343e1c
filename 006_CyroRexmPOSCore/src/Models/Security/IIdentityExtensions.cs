using System;
using System.Security.Principal;
using CyroRex.mPOS.Core.Exceptions;
using CyroRex.mPOS.Core.Helpers;

namespace CyroRex.mPOS.Core.Models.Security
{
    public static class IIdentityExtensions
    {
        /// <summary>
        /// Gets value indicating whether identity belongs to the given environment.
        /// </summary>
        /// <remarks>
        /// Identity is considered in environment when the following assertions are met:
        /// <ul>
        ///     <li>identity is authenticated</li>
        ///     <li>it has environment specified and desired environemnts contains all of them.</li>
        /// </ul>
        /// </remarks>
        /// <param name="self"></param>
        /// <param name="desiredEnvironments"></param>
        /// <exception cref="ArgumentNullException"></exception>
        public static bool IsInEnvironment(this IPortosIdentity self, Envs desiredEnvironments)
        {
            if (self == null)
            {
                throw new ArgumentNullException(nameof(self));
            }

            // Throws for unauthenticated identities instead of returning false.
            RequireAuthentication(self);

            var envs = self.GetEnvironmentOrDefault();
            
            // Identities without environment specified are in no particular environment
            if (envs == Envs.None)
            {
                return false;
            }
            
            // HasFlag needs every bit of the identity's environment set in desiredEnvironments;
            // for example, desired CashRegister|PDA accepts an identity with just PDA.
            return desiredEnvironments.HasFlag(envs);
        }

        public static Envs GetEnvironmentOrDefault(this IPortosIdentity self)
        {
            if (self == null)
            {
                throw new ArgumentNullException(nameof(self));
            }
            
            var envName = self.DeviceEnvironmentName;

            // Missing or empty environment names map to None without consulting the helper.
            if (string.IsNullOrEmpty(envName))
            {
                return Envs.None;
            }
            
            return CyroRex.mPOS.Core.Helpers.EnvsHelper.GetEnvironmentOrDefault(envName);
        }

        /// <summary>
        /// Throws an <see cref="UnauthenticatedException"/> if identity has invalid state.
        /// </summary>
        /// <exception cref="ArgumentNullException">Thrown when <paramref name="identity"/> is null.</exception>
        /// <exception cref="UnauthenticatedException">Thrown when identity is not authenticated.</exception>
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
            
            if (user == null)
            {
                throw new ArgumentNullException(nameof(user));
            }
            
            // Unlike the UserIdentity overload below, this one throws for an unauthenticated
            // identity instead of comparing names.
            if (!identity.IsAuthenticated)
            {
                throw new InvalidOperationException("Identity is unknown.");
            }
            
            // Ordinal, case-sensitive comparison of user names only; the device is not considered.
            return identity.UserName == user.UserName;
        }

        public static bool BelongsTo(this IPortosIdentity identity, UserIdentity user)
        {
            if (identity == null)
            {
                throw new ArgumentNullException(nameof(identity));
            }
            
            if (user == null)
            {
                throw new ArgumentNullException(nameof(user));
            }
            
            // Requires both user and device to match, and skips the authentication check.
            return identity.UserName == user.UserName && identity.DeviceName == user.DeviceName;
        }
    }
}
