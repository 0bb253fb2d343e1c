using System.Collections.Immutable;
using CyroRex.Expose.Net.Serialization.Converters;
using Newtonsoft.Json;

namespace CyroRex.Expose.Net.Tunneling;

/// <summary>
/// A request received by the tunnel server, carried to the client in parts; the body travels as
/// Base64.
/// </summary>
public sealed record HttpRequest
{
    public required string Method { get; init; }

    public required string Scheme { get; init; }

    public HttpRequestUserInfo? UserInfo { get; init; }

    public required string Host { get; init; }

    public required int Port { get; init; }

    public string? Path { get; init; }

    public string? QueryString { get; init; }

    public required string Version { get; init; }

    public IImmutableList<HttpHeader> Headers { get; init; } = ImmutableList<HttpHeader>.Empty;

    [JsonConverter(typeof(ReadOnlyMemoryByteBase64Converter))]
    public ReadOnlyMemory<byte>? Body { get; init; }
}
