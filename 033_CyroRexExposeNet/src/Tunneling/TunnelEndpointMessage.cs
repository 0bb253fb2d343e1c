/*
 * Base of the tunnel endpoint messages. JsonSubtypes reads the Name property to pick the concrete
 * subtype on deserialization, so each subclass must pass its constructor the same tag it has in
 * KnownSubType ("bp", "bp2", "cp" or "cc").
 */
using JsonSubTypes;
using Newtonsoft.Json;

namespace CyroRex.Expose.Net.Tunneling;

[JsonConverter(typeof(JsonSubtypes), "Name")]
[JsonSubtypes.KnownSubType(typeof(TunnelEndpointBeginProxyEndpointMessage), "bp")]
[JsonSubtypes.KnownSubType(typeof(TunnelEndpointBeginProxy2EndpointMessage), "bp2")]
[JsonSubtypes.KnownSubType(typeof(TunnelEndpointCancelProxyEndpointMessage), "cp")]
[JsonSubtypes.KnownSubType(typeof(TunnelEndpointServerConnectionClosingMessage), "cc")]
public abstract class TunnelEndpointMessage
{
    protected TunnelEndpointMessage(string name) => Name = name;

    public string Name { get; }
}
