/*
 * Holds an optional error message, which may be null.
 */
namespace CyroRex.Expose.Net.Tunneling;

public sealed record TunnelEndpointServerConnectionClosingError
{
    public string? Message { get; init; }
}
