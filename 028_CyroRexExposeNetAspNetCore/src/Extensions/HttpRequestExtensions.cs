/*
 * Decides whether a request came through expose, and pulls its access token from the configured
 * source. A request counts as exposed only with a non-empty request id, a parseable exposed-by
 * header and a host header.
 */
using Microsoft.AspNetCore.Http;
using CyroRex.Expose.Net.AspNetCore.Authentication;
using System.Diagnostics.CodeAnalysis;

namespace CyroRex.Expose.Net.AspNetCore.Extensions;

public static class HttpRequestExtensions
{
    public static bool IsExposeRequest(this HttpRequest self, [NotNullWhen(true)] out Authentication.IncomingExposeRequestInfo? info)
    {
        if (self.Headers.TryGetExposeRequestId(out var requestId) && !string.IsNullOrEmpty(requestId) &&
            self.Headers.TryGetExposedBy(out var exposedBy))
        {
            // Because of short-circuiting, the forwarded-host header wins when both host headers
            // are present. The original-host header is read only when the forwarded-host header is
            // absent.
            if (self.Headers.TryGetForwardedHost(out var originalHost) || self.Headers.TryGetOriginalHost(out originalHost))
            {
                info = new Authentication.IncomingExposeRequestInfo(requestId, exposedBy, originalHost);
                return true;
            }
        }

        info = null;
        return false;
    }

    /// <summary>
    /// Header and QueryString look only at their own source. With HeaderOrQueryString, a header
    /// token is used even if the query holds a different one. An enum value outside the three named
    /// members, such as a cast integer, throws NotSupportedException instead of returning false.
    /// </summary>
    public static bool TryGetAccessToken(this HttpRequest self, string headerName, string queryStringKey, AccessTokenSource source, [NotNullWhen(true)] out string? accessToken)
    {
        switch (source)
        {
            case AccessTokenSource.Header: 
                {
                    if (self.Headers.TryGetAccessToken(headerName, out accessToken))
                        return true;
                }
                break;
            case AccessTokenSource.QueryString:
                {
                    if (self.Query.TryGetAccessToken(queryStringKey, out accessToken))
                        return true;
                }
                break;
            case AccessTokenSource.HeaderOrQueryString:
                {
                    if (self.Headers.TryGetAccessToken(headerName, out accessToken))
                        return true;

                    if (self.Query.TryGetAccessToken(queryStringKey, out accessToken))
                        return true;
                }
                break;
            default: throw new NotSupportedException();
        }

        // Reached when the chosen source or sources hold no usable token.
        accessToken = null;
        return false;
    }
}
