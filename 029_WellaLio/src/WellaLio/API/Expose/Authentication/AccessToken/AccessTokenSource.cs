/*
 * Chooses where the handler reads the token. HeaderOrQueryString is both the default and the zero
 * value.
 */
namespace WellaLio.API.Expose.Authentication.AccessToken;

public enum AccessTokenSource
{
    HeaderOrQueryString,
    Header,
    QueryString
}
