/*
 * Settings for the access-token scheme: the token to expect and where to look for it. By default
 * the header is tried first and then the query string, under the names x-access-token and
 * access_token, and both names can be changed.
 */
using Microsoft.AspNetCore.Authentication;

namespace CyroRex.Expose.Net.AspNetCore.Authentication;

public class AccessTokenAuthenticationOptions : AuthenticationSchemeOptions
{
    public static readonly AccessTokenSource DefaultAccessTokenSource = AccessTokenSource.HeaderOrQueryString;
    public static readonly string DefaultQueryStringKey = "access_token";
    public static readonly string DefaultHeaderName = "x-access-token";

    public string AccessToken { get; set; } = string.Empty;

    public AccessTokenSource AccessTokenSource { get; set; } = DefaultAccessTokenSource;

    public string QueryStringKey { get; set; } = DefaultQueryStringKey;

    public string HeaderName { get; set; } = DefaultHeaderName;
}
