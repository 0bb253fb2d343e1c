/*
 * Holds the name of the API authentication scheme as a constant.
 */
namespace WellaLio.API.Authentication
{
    public static class AuthenticationDefaults
    {
        public const string ApiAuthenticationSchemeName = "ApiAuthenticationScheme";
    }
}
