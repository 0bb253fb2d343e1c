using CyroRex.Expose.Net.Serialization.Converters;

namespace CyroRex.Expose.Net.Tunneling
{
    /// <summary>
    /// Passes all <see cref="TunnelEndpointMessage"/> JSON serialization hints to the inner <see cref="TunnelEndpointBeginProxyRequest"/> object.
    /// </summary>
    [JsonDiscriminator("bp")]
    public sealed class TunnelEndpointBeginProxyEndpointMessage : TunnelEndpointMessage
    {
        /// <summary>
        /// The "bp" passed to the base must match the JsonDiscriminator attribute, or the message
        /// serializes under one name and deserializes as another.
        /// </summary>
        public TunnelEndpointBeginProxyEndpointMessage(TunnelEndpointBeginProxyRequest payload)
            : base("bp")
        {
            Payload = payload;
        }

        /// <summary>
        /// Serialization hints on the base message are passed on to this payload.
        /// </summary>
        public TunnelEndpointBeginProxyRequest Payload { get; }
    }
}
