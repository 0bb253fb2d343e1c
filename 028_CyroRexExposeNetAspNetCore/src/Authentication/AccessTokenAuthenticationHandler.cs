/*
 * Authenticates requests that arrive through an expose tunnel. Requests without the expose headers
 * get no result. Any other request must name the configured server's host or one of its
 * subdomains, and must carry a matching access token. The host check runs first, so a wrong host
 * fails before any token is read. Success yields a principal with one role claim, issued under
 * this scheme's name.
 */
using Microsoft.AspNetCore.Authentication;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using CyroRex.Expose.Net.AspNetCore.Extensions;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.InteropServices;
using System.Security.Claims;
using System.Security.Cryptography;
using System.Text.Encodings.Web;

namespace CyroRex.Expose.Net.AspNetCore.Authentication;

public class AccessTokenAuthenticationHandler : AuthenticationHandler<AccessTokenAuthenticationOptions>
{
    private readonly IOptionsMonitor<ExposeShareOptions> _exposeShareOptions;

    public AccessTokenAuthenticationHandler(
        IOptionsMonitor<ExposeShareOptions> exposeShareOptions,
        IOptionsMonitor<AccessTokenAuthenticationOptions> options,
        ILoggerFactory logger,
        UrlEncoder encoder,
        ISystemClock clock)
        : base(options, logger, encoder, clock)
    {
        _exposeShareOptions = exposeShareOptions; 
    }

    protected override Task<AuthenticateResult> HandleAuthenticateAsync()
    {
        return Task.FromResult(HandleAuthenticate());
    }

    private AuthenticateResult HandleAuthenticate()
    {
        // NoResult rather than Fail leaves ordinary, non-exposed requests to other schemes or to
        // anonymous access instead of rejecting them.
        if (!Context.Request.IsExposeRequest(out var exposeRequestInfo))
            return AuthenticateResult.NoResult();

        // Both option sets are read through CurrentValue on each call, so reloaded settings take
        // effect from the next request.
        var exposeShareOptions = _exposeShareOptions.CurrentValue;
        var authenticationOptions = OptionsMonitor.CurrentValue;

        if (!ValidateOriginalHost(exposeRequestInfo, exposeShareOptions, out AuthenticateResult? result))
            return result;

        if (!Context.Request.TryGetAccessToken(authenticationOptions.HeaderName, authenticationOptions.QueryStringKey, authenticationOptions.AccessTokenSource, out string? accessToken))
            return AuthenticateResult.Fail("Access token was not found");

        if (!AccessTokensEqual(authenticationOptions.AccessToken, accessToken))
            return AuthenticateResult.Fail("Access token is not valid");

        var identity = new ClaimsIdentity(authenticationType: Scheme.Name);
        identity.AddClaim(new Claim(ClaimTypes.Role, Constants.ExposeRoleName));

        return AuthenticateResult.Success(new AuthenticationTicket(
            principal: new ClaimsPrincipal(identity),
            authenticationScheme: Scheme.Name));
    }


    /// <summary>
    /// Accepts an exact match or a subdomain, ignoring case. With server host "example.com",
    /// "a.Example.com" passes, but "badexample.com" fails because the leading dot is required. When
    /// the check passes, result is null.
    /// </summary>
    protected bool ValidateOriginalHost(IncomingExposeRequestInfo exposeRequestInfo, ExposeShareOptions exposeShareOptions, [NotNullWhen(false)] out AuthenticateResult? result)
    {
        var serverHost = exposeShareOptions.Server.Url.Host;
        var originalHost = exposeRequestInfo.OriginalHost;

        if (!originalHost.Equals(serverHost, StringComparison.OrdinalIgnoreCase) &&
            !originalHost.EndsWith("." + serverHost, StringComparison.OrdinalIgnoreCase))
        {
            result = AuthenticateResult.Fail("Host mismatch");
            return false;
        }

        result = null;
        return true;
    }

    /// <summary>
    /// A null expected token always fails. Both strings are compared as their UTF-16 bytes by
    /// FixedTimeEquals, whose timing does not depend on where they differ. Strings of different
    /// lengths compare unequal.
    /// </summary>
    private static bool AccessTokensEqual(string? expected, string actual)
    {
        if (expected is null)
            return false;

        return CryptographicOperations.FixedTimeEquals(
            MemoryMarshal.AsBytes(expected.AsSpan()),
            MemoryMarshal.AsBytes(actual.AsSpan()));
    }
}
