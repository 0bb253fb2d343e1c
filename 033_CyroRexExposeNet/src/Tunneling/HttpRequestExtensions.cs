/*
 * Converts a tunneled request into .NET HTTP forms: an escaped Uri, a plain display string and an
 * HttpRequestMessage. ToHttpRequestMessage targets the GetEncodedUri result, copies the body as
 * bytes, then sends each header to the content or request header collection.
 */
using System;
using System.Net.Http;
using System.Text;

namespace CyroRex.Expose.Net.Tunneling;

public static class HttpRequestExtensions
{
    private static string SchemeDelimiter => Uri.SchemeDelimiter;

    public static Uri GetEncodedUri(this HttpRequest self)
    {
        // UriBuilder escapes path and query, so this can differ from the raw text of
        // GetDisplayUrl.
        var uri = new UriBuilder(self.Scheme, self.Host, self.Port, self.Path, self.QueryString);

        if (self.UserInfo is not null)
        {
            uri.UserName = self.UserInfo.UserName;
            uri.Password = self.UserInfo.Password;
        }

        return uri.Uri;
    }

    /// <summary>
    /// Port and user info are not appended here, unlike GetEncodedUri; null parts become empty
    /// strings.
    /// </summary>
    public static string GetDisplayUrl(this HttpRequest request)
    {
        string scheme = request.Scheme ?? string.Empty;
        string host = request.Host ?? string.Empty;
        string path = request.Path ?? string.Empty;
        string query = request.QueryString ?? string.Empty;

        // Capacity matches the final length exactly, so the builder never grows.
        return new StringBuilder(scheme.Length + SchemeDelimiter.Length + host.Length + path.Length + query.Length)
            .Append(scheme)
            .Append(SchemeDelimiter)
            .Append(host)
            .Append(path)
            .Append(query)
            .ToString();
    }

    public static HttpRequestMessage ToHttpRequestMessage(this HttpRequest self)
    {
        var uri = self.GetEncodedUri();

        // Version.Parse throws on a null or malformed version string.
        var httpRequest = new HttpRequestMessage(new HttpMethod(self.Method), uri)
        {
            Version = Version.Parse(self.Version)
        };

        if (self.Body.HasValue) 
        {
            httpRequest.Content = new ByteArrayContent(self.Body.Value.ToArray());
        }

        foreach (var header in self.Headers)
        {
            if (HttpHeader.IsContentHeader(header.Name))
            {
                // With no body, Content is null and content headers are dropped.
                httpRequest.Content?.Headers.TryAddWithoutValidation(header.Name, header.Value);
            }
            else
            {
                // Values are added without format checks; a rejected header returns false and is
                // skipped.
                httpRequest.Headers.TryAddWithoutValidation(header.Name, header.Value);
            }
        }

        return httpRequest;
    }
}
