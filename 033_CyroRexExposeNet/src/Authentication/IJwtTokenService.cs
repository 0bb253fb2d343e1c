/*
 * Contract for issuing a JWT access token from claims, with an optional lifetime, and reading
 * claims back.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Security.Claims;

namespace CyroRex.Expose.Net.Authentication
{
    public interface IJwtTokenService
    {
        string IssueAccessToken(IEnumerable<Claim> claims, TimeSpan? ttl = default);

        IImmutableList<Claim> GetClaims(string token);
    }
}
