/*
 * Captures an HttpResponseMessage as an immutable value. CreateAsync gathers the headers, then
 * awaits the full body as bytes, and copies the version, numeric status code and reason phrase.
 * Headers from the response and from its content are merged into one flat list with one entry per
 * value.
 */
using System.Collections.Immutable;
using System.Net.Http.Headers;

namespace CyroRex.Expose.Net.Tunneling;

public sealed record HttpResponse
{
    public required string Version { get; init; }
    
    public required int StatusCode { get; init; }

    public string? ReasonPhrase { get; init; }

    public required IImmutableList<HttpHeader> Headers { get; init; }
    
    public ReadOnlyMemory<byte> Body { get; init; }
    
    public static async Task<HttpResponse> CreateAsync(HttpResponseMessage response, CancellationToken cancellationToken = default)
    {
        var headers = GetHeaders(response);
        var body = await GetBodyAsync(response, cancellationToken).ConfigureAwait(false);

        return new HttpResponse
        {
            Version = response.Version.ToString(),
            StatusCode = (int)response.StatusCode,
            ReasonPhrase = response.ReasonPhrase,
            Headers = headers,
            Body = body
        };
    }

    private static ImmutableList<HttpHeader> GetHeaders(HttpResponseMessage response)
    {
        var responseHeaders = response.Headers;
        var contentHeaders = response.Content?.Headers;

        // A header with values a and b becomes two HttpHeader entries. Response headers come
        // before content headers, and a null Content adds none.
        return responseHeaders.Concat(contentHeaders ?? Enumerable.Empty<KeyValuePair<string, IEnumerable<string>>>())
            .SelectMany(header => header.Value.Select(value => new HttpHeader(header.Key, value)))
            .ToImmutableList();
    }

    private static async Task<ReadOnlyMemory<byte>> GetBodyAsync(HttpResponseMessage response, CancellationToken cancellationToken = default)
    {
        // Reads the whole body into memory; the token can cancel the read.
        return await response.Content.ReadAsByteArrayAsync(cancellationToken).ConfigureAwait(false);
    }
}
