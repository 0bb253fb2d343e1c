/*
 * Reads request metadata. IsExposeRequest gathers the expose request id, the ExposedBy value and
 * the original host from headers into an IncomingExposeRequestInfo. TryGetAccessToken takes a
 * token from the header or the query string that AccessTokenSource selects. Both hand the lookups
 * to the header and query collection helpers, and both return false with a null out value when
 * something is absent.
 */
using System.Diagnostics.CodeAnalysis;
using Microsoft.AspNetCore.Http;
using WellaLio.API.Expose.Authentication.AccessToken;

namespace WellaLio.API.Expose;

internal static class HttpRequestExtensions
{
    public static bool IsExposeRequest(this HttpRequest self, [NotNullWhen(true)] out IncomingExposeRequestInfo? info)
    {
        // All three header checks must pass, and an id header whose value is empty counts as
        // absent.
        if (self.Headers.TryGetExposeRequestId(out var exposeRequestId) && !string.IsNullOrEmpty(exposeRequestId) && self.Headers.TryGetExposedBy(out var exposedBy))
        {
            // The forwarded-host header wins; the expose original-host header is read only when
            // the forwarded-host header is missing.
            if (self.Headers.TryGetForwardedHost(out string? originalHost) || self.Headers.TryGetOriginalHost(out originalHost))
            {
                info = new IncomingExposeRequestInfo
                {
                    ExposeRequestId = exposeRequestId,
                    OriginalHost = originalHost,
                    ExposedBy = exposedBy
                };

                return true;
            }
        }

        info = null;
        return false;
    }

    public static bool TryGetAccessToken(this HttpRequest self, string headerName, string queryStringKey, AccessTokenSource source, [NotNullWhen(true)] out string? accessToken)
    {
        switch (source)
        {
            case AccessTokenSource.Header:
                if (self.Headers.TryGetAccessToken(headerName, out accessToken))
                {
                    return true;
                }

                break;

            case AccessTokenSource.QueryString:
                if (self.Query.TryGetAccessToken(queryStringKey, out accessToken))
                {
                    return true;
                }

                break;

            case AccessTokenSource.HeaderOrQueryString:
                // The header is checked first, so a request that carries both uses the header
                // token and ignores the query string.
                if (self.Headers.TryGetAccessToken(headerName, out accessToken))
                {
                    return true;
                }

                if (self.Query.TryGetAccessToken(queryStringKey, out accessToken))
                {
                    return true;
                }

                break;
            default:
                throw new NotSupportedException();
        }

        accessToken = null;
        return false;
    }
}
