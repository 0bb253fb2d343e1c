/*
 * Scheme options adding an on/off switch and an optional per-request anonymous-access predicate.
 */
using Microsoft.AspNetCore.Authentication;
using Microsoft.AspNetCore.Http;

namespace WellaLio.API.Authentication;

public class AuthenticationOptions : AuthenticationSchemeOptions
{
    public bool Enabled { get; set; }

    public Func<HttpRequest, bool>? AllowAnonymousFilter { get; set; }
}
