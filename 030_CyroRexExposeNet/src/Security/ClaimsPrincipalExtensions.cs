/*
 * Extension methods that read identity data from a ClaimsPrincipal: an authentication check, typed
 * lookups of the first or all claims of a type, and parsed organization and subdomain ids, the
 * user id and name, and proxy timeouts. The generic FindFirst and FindAll helpers take a value
 * factory that converts each claim's string value, and most accessors build on them.
 */
using CommunityToolkit.Diagnostics;
using CyroRex.Expose.Net.Authentication;
using CyroRex.Expose.Net.Exceptions;
using System.Collections.Immutable;
using System.Security.Claims;

namespace CyroRex.Expose.Net.Security;

public static class ClaimsPrincipalExtensions
{
    public static ClaimsPrincipal RequireAuthenticatedUser(this ClaimsPrincipal self)
    {
        // A null principal, a null identity and an unauthenticated identity all fail this one
        // check and throw UnauthenticatedException.
        if (self?.Identity?.IsAuthenticated != true)
        {
            throw new UnauthenticatedException();
        }

        return self;
    }

    public static Claim GetFirst(this ClaimsPrincipal claimsPrincipal, string claimType)
    {
        return claimsPrincipal.FindFirst(claimType) ?? throw new InvalidOperationException($"Claim '{claimType}' not found.");
    }

    public static T? FindFirst<T>(this ClaimsPrincipal claimsPrincipal, string claimType, Func<string, T> valueFactory)
    {
        var claim = claimsPrincipal.FindFirst(claimType);
        if (claim is null)
        {
            // For a non-nullable value type T such as Guid, this returns the zero value rather
            // than null.
            return default;
        }

        return valueFactory(claim.Value);
    }

    public static IEnumerable<T> FindAll<T>(this ClaimsPrincipal self, string type, Func<string, T> valueFactory)
    {
        Guard.IsNotNull(valueFactory, nameof(valueFactory));

        return self.FindAll<T>(type, i => valueFactory(i.Value));
    }

    public static IEnumerable<T> FindAll<T>(this ClaimsPrincipal self, string type, Func<Claim, T> valueFactory)
    {
        Guard.IsNotNull(valueFactory, nameof(valueFactory));

        var claims = self.FindAll(type);

        return claims.Select(valueFactory);
    }

    public static IImmutableSet<Guid> FindOrganizationIds(this ClaimsPrincipal self)
    {
        // Guid.Parse throws on a malformed claim value, and duplicate ids collapse into one entry
        // in the hash set.
        return self
            .FindAll(ExposeClaimTypes.ExposeOrganizationIdentifier, Guid.Parse)
            .ToImmutableHashSet()
            .AsNullWhenEmpty();
    }

    public static IImmutableSet<Guid> FindSubdomainIds(this ClaimsPrincipal self)
    {
        return self
            .FindAll(ExposeClaimTypes.SubdomainIdentifier, Guid.Parse)
            .ToImmutableHashSet()
            .AsNullWhenEmpty();
    }

    public static Guid? FindUserId(this ClaimsPrincipal self)
    {
        // T is Guid? so a missing claim yields null instead of Guid.Empty; a malformed value still
        // throws.
        return self.FindFirst<Guid?>(ClaimTypes.NameIdentifier, value => Guid.Parse(value));
    }

    public static string? FindUserName(this ClaimsPrincipal self)
    {
        var claim = self.FindFirst(ClaimTypes.Name);
        return claim?.Value;
    }

    public static TimeSpan? ProxyClientConnectionTimeout(this ClaimsPrincipal self)
    {
        var value = self.FindFirst(ExposeClaimTypes.ProxyClientConnectionTimeout)?.Value;

        // A missing claim gives a null string, which TryParse rejects, so absent and unparsable
        // values both return null; for example "00:01:30" parses as 90 seconds.
        if (!TimeSpan.TryParse(value, formatProvider: System.Globalization.CultureInfo.InvariantCulture, out var result))
        {
            return null;
        }

        return result;
    }

    public static TimeSpan? ProxyEndpointConnectionTimeout(this ClaimsPrincipal self)
    {
        var value = self.FindFirst(ExposeClaimTypes.ProxyEndpointConnectionTimeout)?.Value;

        if (!TimeSpan.TryParse(value, formatProvider: System.Globalization.CultureInfo.InvariantCulture, out var result))
        {
            return null;
        }

        return result;
    }
}
