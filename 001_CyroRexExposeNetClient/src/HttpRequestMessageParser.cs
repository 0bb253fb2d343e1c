/*
 * Converts between raw HTTP text and HttpClient message types. Parse runs Kestrel's HttpParser
 * over the UTF-8 bytes of a request string, and HttpParseHandler collects the method, target,
 * version and headers through callbacks. Parse then builds an HttpRequestMessage, puts any
 * trailing bytes into a ByteArrayContent and sorts the headers between the content and the
 * request. SerializeAsync works in the other direction for responses, turning an
 * HttpResponseMessage into its raw text.
 */
using Microsoft.AspNetCore.Server.Kestrel.Core.Internal.Http;
using Microsoft.Net.Http.Headers;
using System;
using System.Buffers;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using HttpMethod = System.Net.Http.HttpMethod;

namespace CyroRex.Expose.Net.Client;

internal static class HttpRequestMessageParser
{
    public static async Task<string> SerializeAsync(HttpResponseMessage responseMessage, CancellationToken cancellationToken = default)
    {
        // https://datatracker.ietf.org/doc/html/rfc2616#section-6
        var rawResponseBytes = await responseMessage.ToRawBytesAsync(cancellationToken).ConfigureAwait(false);
        // The raw bytes are decoded as UTF-8, so any body bytes that are not valid UTF-8 become
        // replacement characters in the returned string.
        return System.Text.Encoding.UTF8.GetString(rawResponseBytes);
    }

    /// <summary>
    /// The input string is re-encoded as UTF-8 before parsing, so the body becomes the UTF-8 bytes
    /// of whatever text follows the header block.
    /// </summary>
    public static HttpRequestMessage Parse(string request)
    {
        // https://datatracker.ietf.org/doc/html/rfc2616#section-5

        var requestBytes = System.Text.Encoding.UTF8.GetBytes(request);
        var readOnlySequence = new ReadOnlySequence<byte>(requestBytes);
        var sequenceReader = new SequenceReader<byte>(readOnlySequence);
        var httpParser = new HttpParser<HttpParseHandler>();
        var parseHandler = new HttpParseHandler();
        // The reader is advanced first past the request line and then past the headers, with each
        // step calling back into parseHandler; the boolean results of both calls are not checked.
        httpParser.ParseRequestLine(parseHandler, ref sequenceReader);
        httpParser.ParseHeaders(parseHandler, ref sequenceReader);

        // Whatever the reader has not consumed after the headers becomes the body, taken as it is,
        // without regard to Content-Length or chunked framing.
        var content = sequenceReader.UnreadSequence.ToArray();
        // The path keeps its percent-encoding as sent; when Kestrel flagged it as encoded,
        // encoded zero-width spaces are stripped from it.
        var path = parseHandler.IsPathEncoded
            ? parseHandler.Path.Replace("%E2%80%8B", "", StringComparison.OrdinalIgnoreCase)
            : parseHandler.Path;

        // Query keeps its leading '?', so for example '/a/b' plus '?x=1' gives '/a/b?x=1' as the
        // target handed to the message constructor.
        path += parseHandler.Query;

        var result = new HttpRequestMessage(parseHandler.Method, path);
        result.Version = parseHandler.Version;

        ByteArrayContent? byteArrayContent = null;
        // A body is attached only when bytes remain after the headers; without one,
        // byteArrayContent stays null.
        if (content.Length > 0)
        {
            result.Content = byteArrayContent = new ByteArrayContent(content);
        }

        foreach (var header in parseHandler.Headers)
        {
            // Content headers go onto the ByteArrayContent when there is a body, because
            // HttpClient keeps them on the content rather than on the request; without a body they
            // fall through to result.Headers.
            if (IsContentHeader(header.Key) && byteArrayContent is not null)
            {
                byteArrayContent.Headers.TryAddWithoutValidation(header.Key, header.Value);
                continue;
            }

            // TryAddWithoutValidation copies the value without format checks, and its boolean
            // result is ignored.
            result.Headers.TryAddWithoutValidation(header.Key, header.Value);
        }

        return result;
    }

    private static bool IsContentHeader(string key)
    {
        // The lookup is case-insensitive because header names arrive spelled as they were sent.
        return ContentHeaderNames.Contains(key, StringComparer.OrdinalIgnoreCase);
    }

    /// <summary>
    /// These are the headers that HttpContentHeaders holds; Allow, Expires and Last-Modified live
    /// on the content in HttpClient just as the Content-* headers do.
    /// </summary>
    internal static readonly IReadOnlyCollection<string> ContentHeaderNames = new ReadOnlyCollection<string>(new[]
    {
        HeaderNames.ContentDisposition,
        HeaderNames.ContentEncoding,
        HeaderNames.ContentLanguage,
        HeaderNames.ContentLength,
        HeaderNames.ContentLocation,
        HeaderNames.ContentRange,
        HeaderNames.ContentType,
        HeaderNames.ContentMD5,

        HeaderNames.Allow,
        HeaderNames.Expires,
        HeaderNames.LastModified,
    });
}

/// <summary>
/// Callback sink for Kestrel's HttpParser: OnStartLine captures the pieces of the request line,
/// OnHeader records each header, and the remaining callbacks do nothing.
/// </summary>
internal sealed class HttpParseHandler : IHttpHeadersHandler, IHttpRequestLineHandler
{
    public string RawTarget { get; private set; } = String.Empty;
    public string Path { get; private set; } = String.Empty;
    public string Query { get; private set; } = String.Empty;
    public HttpMethod Method { get; private set; }
    public Version Version { get; private set; }
    /// <summary>
    /// A later header with the same name replaces the earlier one. The default comparer is ordinal
    /// and case-sensitive, so names that differ only in case are kept as separate entries.
    /// </summary>
    public IDictionary<string, string> Headers { get; } = new Dictionary<string, string>();
    public bool IsPathEncoded { get; private set; }

    /// <summary>
    /// Statically indexed headers are ignored; only OnHeader records headers into the dictionary.
    /// </summary>
    public void OnStaticIndexedHeader(int index)
    {
    }

    public void OnStaticIndexedHeader(int index, ReadOnlySpan<byte> value)
    {
    }

    public void OnHeader(ReadOnlySpan<byte> name, ReadOnlySpan<byte> value)
    {
        // Header names and values are decoded as UTF-8, unlike the request target, which is
        // decoded as ASCII.
        var headerName = System.Text.Encoding.UTF8.GetString(name);
        var headerValue = System.Text.Encoding.UTF8.GetString(value);
        Headers[headerName] = headerValue;
    }

    public void OnHeadersComplete(bool endStream)
    {
    }

    public void OnStartLine(
        HttpVersionAndMethod versionAndMethod,
        TargetOffsetPathLength targetPath,
        Span<byte> startLine)
    {
        // The target starts at targetPath.Offset, and its first Length bytes are the path; the
        // rest of startLine after that is taken as the query. For a line beginning 'GET /a/b?x=1',
        // Offset 4 and Length 4 give the path '/a/b', and the query begins with '?x=1'.
        var pathStartIndex = targetPath.Offset;
        var target = startLine[pathStartIndex..];
        var path = target[..targetPath.Length];
        var query = target[targetPath.Length..];

        // ASCII decoding turns any non-ASCII byte into '?'.
        RawTarget = System.Text.Encoding.ASCII.GetString(target);
        Method = GetHttpMethod(versionAndMethod.Method);
        Version = GetVersion(versionAndMethod.Version);
        Path = System.Text.Encoding.ASCII.GetString(path);
        Query = System.Text.Encoding.ASCII.GetString(query);
        IsPathEncoded = targetPath.IsEncoded;
    }

    private static HttpMethod GetHttpMethod(
        Microsoft.AspNetCore.Server.Kestrel.Core.Internal.Http.HttpMethod method)
    {
        // Maps Kestrel's method enum to the HttpClient type. CONNECT is built from its name, while
        // Custom, None and any other value throw, so Parse fails for methods that are not listed
        // here.
        return method switch
        {
            Microsoft.AspNetCore.Server.Kestrel.Core.Internal.Http.HttpMethod.Get => HttpMethod.Get,
            Microsoft.AspNetCore.Server.Kestrel.Core.Internal.Http.HttpMethod.Put => HttpMethod.Put,
            Microsoft.AspNetCore.Server.Kestrel.Core.Internal.Http.HttpMethod.Delete => HttpMethod.Delete,
            Microsoft.AspNetCore.Server.Kestrel.Core.Internal.Http.HttpMethod.Post => HttpMethod.Post,
            Microsoft.AspNetCore.Server.Kestrel.Core.Internal.Http.HttpMethod.Head => HttpMethod.Head,
            Microsoft.AspNetCore.Server.Kestrel.Core.Internal.Http.HttpMethod.Trace => HttpMethod.Trace,
            Microsoft.AspNetCore.Server.Kestrel.Core.Internal.Http.HttpMethod.Patch => HttpMethod.Patch,
            Microsoft.AspNetCore.Server.Kestrel.Core.Internal.Http.HttpMethod.Connect => new HttpMethod("CONNECT"),
            Microsoft.AspNetCore.Server.Kestrel.Core.Internal.Http.HttpMethod.Options => HttpMethod.Options,
            Microsoft.AspNetCore.Server.Kestrel.Core.Internal.Http.HttpMethod.Custom => throw new NotSupportedException(),
            Microsoft.AspNetCore.Server.Kestrel.Core.Internal.Http.HttpMethod.None => throw new ArgumentOutOfRangeException(nameof(method)),
            _ => throw new NotSupportedException(),
        };
    }

    private static Version GetVersion(Microsoft.AspNetCore.Server.Kestrel.Core.Internal.Http.HttpVersion version)
    {
        // Maps Kestrel's version enum to a System.Version such as 1.1; Unknown and unlisted values
        // throw.
        return version switch
        {
            Microsoft.AspNetCore.Server.Kestrel.Core.Internal.Http.HttpVersion.Http10 => new Version("1.0"),
            Microsoft.AspNetCore.Server.Kestrel.Core.Internal.Http.HttpVersion.Http11 => new Version("1.1"),
            Microsoft.AspNetCore.Server.Kestrel.Core.Internal.Http.HttpVersion.Http2 => new Version("2.0"),
            Microsoft.AspNetCore.Server.Kestrel.Core.Internal.Http.HttpVersion.Http3 => new Version("3.0"),
            Microsoft.AspNetCore.Server.Kestrel.Core.Internal.Http.HttpVersion.Unknown => throw new ArgumentOutOfRangeException(nameof(version)),
            _ => throw new NotSupportedException(),
        };
    }
}
