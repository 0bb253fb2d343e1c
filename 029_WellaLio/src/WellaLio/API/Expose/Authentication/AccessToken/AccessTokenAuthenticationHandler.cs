/*
 * Authenticates requests that arrive through an expose endpoint by checking a shared access token.
 * HandleAuthenticate leaves other requests unhandled, then requires the request's original host to
 * end with the configured server host. It then reads the token from a header, the query string or
 * both, as the options say, and compares it with the configured token in fixed time. Both options
 * monitors are read on each request, so configuration changes apply without rebuilding the
 * handler. Success yields a principal with one role claim, and a challenge writes a 401 with a
 * problem-details body.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Security.Claims;
using System.Security.Cryptography;
using System.Text;
using System.Text.Encodings.Web;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Authentication;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using Microsoft.Extensions.Primitives;
using Microsoft.Net.Http.Headers;
using WellaLio.API.DTOs.ProblemDetails;
using CyroRex.Expose.Net.AspNetCore;
using IProblemDetails = CyroRex.RFC7807.IProblemDetails;

namespace WellaLio.API.Expose.Authentication.AccessToken;

public class AccessTokenAuthenticationHandler : AuthenticationHandler<AccessTokenAuthenticationOptions>
{
    /// <summary>
    /// Share settings whose server URL host is matched against the request's original host.
    /// </summary>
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

    protected override Task<AuthenticateResult> HandleAuthenticateAsync() => 
        Task.FromResult(HandleAuthenticate());

    private AuthenticateResult HandleAuthenticate()
    {
        // NoResult rather than Fail leaves requests that are not expose endpoint requests to other
        // schemes.
        if (!Context.Request.IsExposeEndpointRequest(out var exposeRequestInfo))
        {
            return AuthenticateResult.NoResult();
        }

        var exposeOptions = _exposeShareOptions.CurrentValue;
        var thisOptions = OptionsMonitor.CurrentValue;

        if (!ValidateOriginalHost(exposeRequestInfo, exposeOptions, out var invalidRequestHostResult))
        {
            return invalidRequestHostResult;
        }


        if (!TryGetAccessToken(Context.Request, thisOptions.HeaderName, thisOptions.QueryStringKey, thisOptions.AccessTokenSource, out var accessToken))
        {
            return AuthenticateResult.Fail("Access token was not found");
        }

        // An empty configured token fails every request, so an unset token can never be matched by
        // an empty presented one.
        if (string.IsNullOrEmpty(thisOptions.AccessToken) || !AccessTokenEquals(thisOptions.AccessToken, accessToken))
        {
            return AuthenticateResult.Fail("Access token is not valid");
        }

        return AuthenticateResult.Success(new AuthenticationTicket(CreatePrincipal(), Scheme.Name));
    }

    /// <summary>
    /// FixedTimeEquals returns false when the byte lengths differ, and otherwise takes the same
    /// time wherever the bytes differ.
    /// </summary>
    private static bool AccessTokenEquals(string expected, string actual) =>
        CryptographicOperations.FixedTimeEquals(Encoding.UTF8.GetBytes(expected), Encoding.UTF8.GetBytes(actual));

    public static bool TryGetAccessToken(HttpRequest request, string headerName, string? queryStringKey, AccessTokenSource source, [NotNullWhen(true)] out string? accessToken)
    {
        if (request == null)
        {
            throw new ArgumentNullException(nameof(request));
        }

        // An unrecognised enum value throws NotSupportedException. HeaderOrQueryString tries the
        // header first and uses the query string only when the header yields nothing.
        if (source == AccessTokenSource.Header)
        {
            if (TryGetAccessToken(request.Headers, headerName, out accessToken))
            {
                return true;
            }
        }
        else if (source == AccessTokenSource.QueryString)
        {
            if (TryGetAccessToken(request.Query, queryStringKey!, out accessToken))
            {
                return true;
            }
        }
        else if (source == AccessTokenSource.HeaderOrQueryString)
        {
            if (TryGetAccessToken(request.Headers, headerName, out accessToken))
            {
                return true;
            }

            if (TryGetAccessToken(request.Query, queryStringKey!, out accessToken))
            {
                return true;
            }
        }
        else
        {
            throw new NotSupportedException();
        }

        accessToken = null;
        return false;
    }

    internal static bool TryGetAccessToken(IHeaderDictionary self, string headerName, [NotNullWhen(true)] out string? result)
    {
        // A header sent with several values counts as absent, so it falls back to the query string
        // or fails.
        if (self.TryGetValue(headerName, out var value) && value.Count == 1)
        {
            result = value.First();
            return true;
        }

        result = default;
        return false;
    }

    internal static bool TryGetAccessToken(IQueryCollection self, string key, [NotNullWhen(true)] out string? result)
    {
        if (self.TryGetValue(key, out var value))
        {
            // With a repeated key such as ?access_token=a&access_token=b, the last value, b, is
            // used.
            result = value.Last();
            return true;
        }

        result = default;
        return false;
    }

    protected virtual ClaimsPrincipal CreatePrincipal()
    {
        var identity = new ClaimsIdentity(authenticationType: Scheme.Name);
        identity.AddClaim(new Claim(ClaimTypes.Role, AccessTokenAuthenticationDefaults.ExposeRoleName));

        return new ClaimsPrincipal(identity);
    }

    private protected virtual bool ValidateOriginalHost(
        CyroRex.Expose.Net.AspNetCore.IncomingExposeRequestInfo exposeRequestInfo,
        ExposeShareOptions exposeShareOptions,
        [NotNullWhen(false)] out AuthenticateResult? result)
    {
        if (exposeRequestInfo == null)
        {
            throw new ArgumentNullException(nameof(exposeRequestInfo));
        }

        if (exposeShareOptions == null)
        {
            throw new ArgumentNullException(nameof(exposeShareOptions));
        }

        // This is a case-sensitive suffix match. A null original host fails, because the lifted
        // comparison yields null, which is not true.
        if (exposeRequestInfo.OriginalHost?.EndsWith(exposeShareOptions.Server.Url.Host, StringComparison.InvariantCulture) != true)
        {
            result = AuthenticateResult.Fail("Host mismatch");
            return false;
        }

        result = default;
        return true;
    }

    protected override Task HandleChallengeAsync(AuthenticationProperties properties)
    {
        Response.StatusCode = StatusCodes.Status401Unauthorized;
        // The header carries only the scheme name, and the reason is given in the problem-details
        // body written next.
        Response.Headers[HeaderNames.WWWAuthenticate] = Scheme.Name;

        IProblemDetails problemDetails = new AuthenticationProblemDetails(Scheme.Name);
        return Context.WriteProblemDetailsAsync(problemDetails);
    }
}
