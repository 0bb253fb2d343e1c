/*
 * Holds the per-scheme settings for the access token handler: the expected token, where to look
 * for it, and the header name and query key to use. By default the handler looks in the header and
 * then in the query string.
 */
using Microsoft.AspNetCore.Authentication;

namespace WellaLio.API.Expose.Authentication.AccessToken;

public class AccessTokenAuthenticationOptions : AuthenticationSchemeOptions
{
    public static readonly AccessTokenSource DefaultAccessTokenSource = AccessTokenSource.HeaderOrQueryString;

    public static readonly string DefaultQueryStringKey = "access_token";

    public static readonly string DefaultHeaderName = "x-access-token";


    /// <summary>
    /// Left empty, the handler rejects every request.
    /// </summary>
    public string AccessToken { get; set; } = string.Empty;

    public AccessTokenSource AccessTokenSource { get; set; } = DefaultAccessTokenSource;

    public string QueryStringKey { get; set; } = DefaultQueryStringKey;

    public string HeaderName { get; set; } = DefaultHeaderName;
}

internal static class AccessTokenAuthenticationDefaults
{
    public const string AuthenticationScheme = "AccessToken";

    /// <summary>
    /// Role claim given to every authenticated principal.
    /// </summary>
    public const string ExposeRoleName = "Expose";
}
