/*
 * Settings for an access-token authentication scheme: the expected token, and where to find it in
 * a request and under which header name or query key. Each setting defaults to the static value
 * declared below.
 */
using Microsoft.AspNetCore.Authentication;

namespace WellaLio.API.Expose;

public class AccessTokenAuthenticationOptions : AuthenticationSchemeOptions
{
    public static readonly AccessTokenSource DefaultAccessTokenSource = AccessTokenSource.HeaderOrQueryString;
    public static readonly string DefaultQueryStringKey = "access_token";
    public static readonly string DefaultHeaderName = "x-access-token";
    
    public string AccessToken { get; set; } = string.Empty;
    /// <summary>
    /// The default, HeaderOrQueryString, makes TryGetAccessToken check the header first and then
    /// the query string.
    /// </summary>
    public AccessTokenSource AccessTokenSource { get; set; } = DefaultAccessTokenSource;
    public string QueryStringKey { get; set; } = DefaultQueryStringKey;
    public string HeaderName { get; set; } = DefaultHeaderName;
}
