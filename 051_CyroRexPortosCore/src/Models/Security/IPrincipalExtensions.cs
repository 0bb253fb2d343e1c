/*
 * Extension methods that read and enforce a principal's identity, roles, environment and
 * ownership. Identity accessors go through EnsureIdentity, so a null principal raises
 * ArgumentNullException and a missing identity raises UnauthenticatedException. The Require
 * methods check authentication first, then throw UnauthorizedException when the role, environment
 * or ownership test fails. The admin role satisfies every Roles-based check.
 */
using System;
using System.Linq;
using System.Security.Principal;
using CyroRex.Portos.Core.Exceptions;
using CyroRex.Portos.Core.Helpers;

namespace CyroRex.Portos.Core.Models.Security;

public static class IPrincipalExtensions
{
    public static bool IsInEnvironment(this IPortosPrincipal self, Envs desiredEnvironments)
    {
        return self.GetIdentity().IsInEnvironment(desiredEnvironments);
    }

    public static IPortosIdentity GetIdentity(this IPortosPrincipal self)
    {
        self.EnsureIdentity();
        return self.Identity;
    }

    public static IIdentity GetIdentity(this IPrincipal self)
    {
        self.EnsureIdentity();
        return self.Identity;
    }

    /// <summary>
    /// Shared guard behind both GetIdentity overloads, so neither of them ever returns a null
    /// identity.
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

    public static void RequireAuthentication(this IPrincipal principal)
    {
        if (principal == null)
        {
            throw new ArgumentNullException(nameof(principal));
        }

        principal.GetIdentity().RequireAuthentication();
    }

    public static void RequireRole(this IPrincipal principal, Roles role)
    {
        if (principal == null)
        {
            throw new ArgumentNullException(nameof(principal));
        }

        // Authentication is checked first, so a principal with no identity fails with
        // UnauthenticatedException before any role test.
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

        if (!principal.Identity.IsInEnvironment(env))
        {
            throw new UnauthorizedException(env);
        }
    }

    public static void RequireSystemOrSaleEnvironment(this IPortosPrincipal principal)
    {
        // The three environments are combined into one flag value, and the identity's
        // IsInEnvironment decides how that combination is matched.
        principal.RequireEnvironment(Envs.System | Envs.CashRegister | Envs.PDA);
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

        // Grants read access when the identity is authenticated and the principal is either admin
        // or the owner; string.Equals compares the names ordinally, so the case must match
        // exactly.
        return self.Identity != null && self.Identity.IsAuthenticated && (self.IsAdmin || string.Equals(self.Identity.UserName, obj.OwnerName));
    }

    public static bool IsAdmin(this IPrincipal self)
    {
        var roleName = RoleHelper.GetRoleName(Roles.Admin);
        return self.IsInRole(roleName);
    }

    public static bool IsInRole(this IPrincipal self, Roles role)
    {
        var roleName = RoleHelper.GetRoleName(role);
        // This resolves to IPrincipal.IsInRole(string), not back to this method, because roleName
        // is a string and instance methods win over extensions; admins pass any role.
        return self.IsAdmin() || self.IsInRole(roleName);
    }

    public static bool IsInRoles(this IPrincipal self, params Roles[] roles)
    {
        // Admins pass at once; otherwise every listed role must be held, and an empty list returns
        // true because All over no elements is true.
        return self.IsAdmin() || roles.All(role => self.IsInRole(role));
    }
}
