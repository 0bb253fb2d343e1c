/*
 * Names the Basic authentication scheme as a shared constant.
 */
namespace WellaLio.API.Authentication.Basic;

public static class BasicAuthenticationDefaults
{
    public const string AuthenticationScheme = "Basic";
}
