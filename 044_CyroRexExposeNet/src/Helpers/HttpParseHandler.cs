/*
 * Turns the request line and headers reported by Kestrel's HTTP parser into plain .NET values. The
 * parser calls OnStartLine, which splits the target into path and query and maps method and
 * version. It calls OnHeader for each header, and the result collects in Headers. Static-indexed
 * and completion callbacks are ignored.
 */
using System.Net.Http;
using Microsoft.AspNetCore.Server.Kestrel.Core.Internal.Http;
using HttpMethod = Microsoft.AspNetCore.Server.Kestrel.Core.Internal.Http.HttpMethod;

namespace CyroRex.Expose.Net.Helpers;

internal sealed class HttpParseHandler :
  IHttpHeadersHandler,
  IHttpRequestLineHandler
{
  public string                    RawTarget { get; private set; } = string.Empty;
  public System.Net.Http.HttpMethod Method   { get; private set; }
  public Version                   Version   { get; private set; } = default!;
  public bool                      IsPathEncoded { get; private set; }
  public string                    Path      { get; private set; } = string.Empty;
  public string                    Query     { get; private set; } = string.Empty;
  public IDictionary<string, string> Headers { get; } = new Dictionary<string, string>();
  
  public void OnStaticIndexedHeader(int index)
  {}
  public void OnStaticIndexedHeader(int index, ReadOnlySpan<byte> value) 
  {}
  /// <summary>
  /// Both name and value are decoded as UTF-8, and assigning through the indexer means a repeated
  /// header name keeps only its last value.
  /// </summary>
  public void OnHeader(ReadOnlySpan<byte> name, ReadOnlySpan<byte> value)
  {
    var key   = System.Text.Encoding.UTF8.GetString(name);
    var headerValue = System.Text.Encoding.UTF8.GetString(value);
    Headers[key] = headerValue;
  }
  public void OnHeadersComplete(bool endStream)
  {}
  public void OnStartLine(HttpVersionAndMethod versionAndMethod, TargetOffsetPathLength targetPath, Span<byte> startLine)
  {
    // The path is the first Length bytes of the target and the query is the remainder, so target
    // bytes "/a?b=1" with Length 2 give Path "/a" and Query "?b=1".
    var targetBuffer = startLine[targetPath.Offset..];
    var pathBuffer   = targetBuffer[..targetPath.Length];
    var queryBuffer  = targetBuffer[targetPath.Length..];
    
    // RawTarget keeps the whole target, so it holds both the path and the query.
    RawTarget     = System.Text.Encoding.ASCII.GetString(targetBuffer);
    
    Method        = GetHttpMethod(versionAndMethod.Method);
    Version       = GetVersion(versionAndMethod.Version);
    
    Path          = System.Text.Encoding.ASCII.GetString(pathBuffer);
    Query         = System.Text.Encoding.ASCII.GetString(queryBuffer);
    // Path is stored as received, undecoded, and this flag records whether the parser saw encoded
    // characters in it.
    IsPathEncoded = targetPath.IsEncoded;
  }
  /// <summary>
  /// CONNECT is built from its name here. Custom and None throw, so OnStartLine fails for those
  /// requests before Path is set.
  /// </summary>
  static System.Net.Http.HttpMethod GetHttpMethod(HttpMethod method) => method switch
  {
    HttpMethod.Get     => System.Net.Http.HttpMethod.Get,
    HttpMethod.Put     => System.Net.Http.HttpMethod.Put,
    HttpMethod.Delete  => System.Net.Http.HttpMethod.Delete,
    HttpMethod.Post    => System.Net.Http.HttpMethod.Post,
    HttpMethod.Head    => System.Net.Http.HttpMethod.Head,
    HttpMethod.Trace   => System.Net.Http.HttpMethod.Trace,
    HttpMethod.Patch   => System.Net.Http.HttpMethod.Patch,
    HttpMethod.Connect => new System.Net.Http.HttpMethod("CONNECT"),
    HttpMethod.Custom  => throw new NotSupportedException(),
    HttpMethod.None    => throw new ArgumentOutOfRangeException(nameof(method)),
    
    _ => throw new NotSupportedException(),
  };
  /// <summary>
  /// Unknown throws, which leaves the properties set by earlier calls unchanged.
  /// </summary>
  static Version GetVersion(HttpVersion version) => version switch
  {
    HttpVersion.Http10  => new Version("1.0"),
    HttpVersion.Http11  => new Version("1.1"),
    HttpVersion.Http2   => new Version("2.0"),
    HttpVersion.Http3   => new Version("3.0"),
    HttpVersion.Unknown => throw new ArgumentOutOfRangeException(nameof(version)),

    _ => throw new NotSupportedException(),
  };
}
