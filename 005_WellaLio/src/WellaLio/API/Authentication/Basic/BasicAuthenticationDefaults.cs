/*
 * Holds the scheme name "Basic" used for HTTP Basic authentication.
 */
namespace WellaLio.API.Authentication.Basic
{
    public static class BasicAuthenticationDefaults
    {
        public const string AuthenticationScheme = "Basic";
    }
}
