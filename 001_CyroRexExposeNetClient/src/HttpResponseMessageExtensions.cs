using System.Net.Http.Headers;
using CommunityToolkit.Diagnostics;

namespace CyroRex.Expose.Net.Client;

internal static class HttpResponseMessageExtensions
{
    private const string CrLf = "\r\n";

    /// <summary>
    /// Builds the raw HTTP response bytes: the status line, the headers, an empty line, and then
    /// the body. Only the head is UTF-8 encoded. The body bytes are appended unchanged.
    /// </summary>
    public static async Task<byte[]> ToRawBytesAsync(
        this HttpResponseMessage response,
        CancellationToken cancellationToken = default)
    {
        // Create first line of response
        var statusLine = GetStatusLine(response);

        // Collect all response headers
        var headers = GetHeaders(response.Headers);
        var contentHeaders = GetHeaders(response.Content.Headers);

        // Append content headers to rest of the headers
        if (!string.IsNullOrWhiteSpace(contentHeaders))
        {
            // Content headers come after the response headers, joined with one CRLF if any exist.
            headers += (string.IsNullOrEmpty(headers) ? string.Empty : CrLf) + contentHeaders;
        }

        // Get response content
        var content = await response.Content.ReadAsByteArrayAsync(cancellationToken)
            .ConfigureAwait(false);

        // Create raw response
        var responseHead = $"{statusLine}{CrLf}{headers}{CrLf}{CrLf}";
        var rawResponse = System.Text.Encoding.UTF8.GetBytes(responseHead);

        // Add content is exists
        if (content.Length > 0)
        {
            content.AppendTo(ref rawResponse);
        }

        return rawResponse;
    }

    internal static string GetStatusLine(HttpResponseMessage response)
    {
        var statusCode = (int)response.StatusCode;
        // Example: "HTTP/1.1 200 OK".
        return $"HTTP/{response.Version} {statusCode} {response.ReasonPhrase}";
    }

    internal static string GetHeaders(HttpHeaders headers)
    {
        var output = new List<string>();

        foreach (var (name, values) in headers)
        {
            // A header with several values gives one line per value, for example "Set-Cookie: a"
            // and "Set-Cookie: b".
            output.AddRange(values.Select(value => name + ": " + value));
        }

        return string.Join(CrLf, output);
    }
}
