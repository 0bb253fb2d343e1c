/*
 * Replaces the challenge of the base Expose access-token handler so that an unauthenticated
 * request gets a 401 response with the scheme name in the WWW-Authenticate header and a
 * problem-details body. The constructor only passes its dependencies to the base class.
 */
using Microsoft.AspNetCore.Authentication;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using Microsoft.Extensions.Primitives;
using CyroRex.Expose.Net.AspNetCore;
using CyroRex.Expose.Net.AspNetCore.Authentication;
using WellaLio.API.DTOs;
using System.Text.Encodings.Web;
using System.Threading.Tasks;

namespace Microsoft.Extensions.DependencyInjection;

/// <summary>
/// Microsoft .NET based implementation of <see cref="IAuthenticationHandler"/> for Access Token authentication.
/// </summary>
public sealed class AccessTokenAuthenticationHandler : global::CyroRex.Expose.Net.AspNetCore.Authentication.AccessTokenAuthenticationHandler
{
    /// <inheritdoc />
    public AccessTokenAuthenticationHandler(
        IOptionsMonitor<ExposeShareOptions> exposeShareOptions,
        IOptionsMonitor<AccessTokenAuthenticationOptions> options,
        ILoggerFactory logger,
        UrlEncoder encoder,
        ISystemClock clock
    ) : base(exposeShareOptions, options, logger, encoder, clock)
    {
    }

    /// <inheritdoc />
    protected override Task HandleChallengeAsync(AuthenticationProperties properties)
    {
        Response.StatusCode = StatusCodes.Status401Unauthorized;
        Response.Headers["WWW-Authenticate"] = Scheme.Name;

        // The problem details take the same scheme name, so the body matches the header.
        AuthenticationApiProblemDetails problemDetails = new(Scheme.Name);

        // The status and header are set first because writing the body starts the response, and
        // headers can't be changed after that.
        return Context.WriteProblemDetailsAsync(problemDetails);
    }
}
