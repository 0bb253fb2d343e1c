/*
 * Authorization requirement carrying an optional predicate over the HTTP context, named Skip.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http;

namespace WellaLio.API.Authentication.Basic;

public sealed class BasicAuthenticationRequirement : IAuthorizationRequirement
{
    public Func<HttpContext, bool>? Skip { get; set; }
}
