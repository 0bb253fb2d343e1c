/*
 * Enforces authentication, role, environment and ownership checks on principals, throwing
 * UnauthenticatedException or UnauthorizedException when a check fails. Most checks reach the
 * identity through GetIdentity, whose EnsureIdentity step rejects a null principal or identity.
 * They then delegate to the identity extensions for the authenticated and environment tests. Role
 * checks let the Admin role satisfy any requested role. CanRead grants access to admins or to the
 * owner named on the object.
 */
using System;
using System.Linq;
using System.Security.Principal;
using CyroRex.mPOS.Core.Exceptions;
using CyroRex.mPOS.Core.Helpers;

namespace CyroRex.mPOS.Core.Models.Security
{
    public static class IPrincipalExtensions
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
        public static bool IsInEnvironment(this IPortosPrincipal self, Envs desiredEnvironments)
        {
            // A principal with no identity throws UnauthenticatedException here rather than
            // returning false. An unauthenticated identity throws from the identity-level check.
            return self.GetIdentity().IsInEnvironment(desiredEnvironments);
        }

        public static IPortosIdentity GetIdentity(this IPortosPrincipal self)
        {
            EnsureIdentity(self);
            
            return self.Identity;
        }

        public static IIdentity GetIdentity(this IPrincipal self)
        {
            EnsureIdentity(self);
            
            return self.Identity;
        }

        /// <summary>
        /// A null identity is reported as an authentication failure, not as an argument error, so
        /// callers see the same exception type as for an unauthenticated identity.
        /// </summary>
        internal static void EnsureIdentity(this IPrincipal self)
        {
            if (self == null)
            {
                throw new ArgumentNullException(nameof(self));
            }

            if (self.Identity == null)
            {
                throw new UnauthenticatedException();
            }
        }

        public static Envs GetEnvironmentOrDefault(this IPortosPrincipal self)
        {
            return self.GetIdentity().GetEnvironmentOrDefault();
        }

        /// <summary>
        /// Throws an <see cref="UnauthenticatedException"/> if principal has invalid state.
        /// </summary>
        /// <exception cref="ArgumentNullException">Thrown when <paramref name="principal"/> is null.</exception>
        /// <exception cref="UnauthenticatedException">Thrown when principal is not authenticated.</exception>
        public static void RequireAuthentication(this IPrincipal principal)
        {
            if (principal == null)
            {
                throw new ArgumentNullException(nameof(principal));
            }

            // Uses the IIdentity overload of GetIdentity, so this works for any IPrincipal, not
            // only for IPortosPrincipal.
            principal.GetIdentity().RequireAuthentication();
        }

        public static void RequireRole(this IPrincipal principal, Roles role)
        {
            if (principal == null)
            {
                throw new ArgumentNullException(nameof(principal));
            }

            // Authentication is checked first, so an anonymous caller gets
            // UnauthenticatedException rather than UnauthorizedException.
            principal.RequireAuthentication();

            if (!principal.IsInRole(role))
            {
                throw new UnauthorizedException(role);
            }
        }

        public static void RequireEnvironment(this IPortosPrincipal principal, Envs env)
        {
            if (principal == null)
            {
                throw new ArgumentNullException(nameof(principal));
            }

            principal.RequireAuthentication();

            // The identity's environment flags must all be contained in env. An identity whose
            // environment resolves to Envs.None always fails.
            if (!principal.Identity.IsInEnvironment(env))
            {
                throw new UnauthorizedException(env);
            }
        }

        public static void RequireSaleEnvironment(this IPortosPrincipal principal)
        {
            // Passes when the identity's environment flags fall within CashRegister and PDA.
            principal.RequireEnvironment(Envs.CashRegister | Envs.PDA);
        }

        public static void RequireAccess(this IPortosPrincipal principal, IProtectedObject obj)
        {
            if (obj == null)
            {
                throw new ArgumentNullException(nameof(obj));
            }

            principal.RequireAuthentication();

            if (!principal.CanRead(obj))
            {
                throw UnauthorizedException.OwnerOrAdminRoleRequired();
            }
        }

        public static bool CanRead(this IPortosPrincipal self, IProtectedObject obj)
        {
            if (self == null)
            {
                throw new ArgumentNullException(nameof(self));
            }

            if (obj == null)
            {
                throw new ArgumentNullException(nameof(obj));
            }
            
            // Returns false instead of throwing for a missing or unauthenticated identity. Admins
            // can read any object. Anyone else needs an ordinal match between their UserName and
            // the object's OwnerName.
            return self.Identity != null
                   && self.Identity.IsAuthenticated
                   && (self.IsAdmin || string.Equals(self.Identity.UserName, obj.OwnerName));
        }

        public static bool IsAdmin(this IPrincipal self)
        {
            var role = RoleHelper.GetRoleName(Roles.Admin);
            return self.IsInRole(role);
        }

        public static bool IsInRole(this IPrincipal self, Roles role)
        {
            var roleName = RoleHelper.GetRoleName(role);
            
            // Admins pass every role check here. The string IsInRole call is the principal's own
            // instance method, which on PortosPrincipal also accepts Admin.
            return self.IsAdmin() || self.IsInRole(roleName);
        }

        public static bool IsInRoles(this IPrincipal self, params Roles[] roles)
        {
            // With an empty roles array, All returns true, so the call succeeds for any principal.
            // Otherwise every listed role must be held.
            return self.IsAdmin() || roles.All(role => self.IsInRole(role));
        }
    }
}
