/*
 * Delegate that chooses an API authentication scheme result for an HTTP context.
 */
using Microsoft.AspNetCore.Http;

namespace WellaLio.API.Authentication
{
    public delegate ApiAuthenticationSchemeSelectorResult ApiAuthenticationSchemeSelectorDelegate(HttpContext httpContext);
}
