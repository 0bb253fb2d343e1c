/*
 * Tunnel message that carries a cancel-proxy request and is identified by the discriminator "cp".
 */
using CyroRex.Expose.Net.Serialization.Converters;

namespace CyroRex.Expose.Net.Tunneling
{
    [JsonDiscriminator("cp")]
    public sealed class TunnelEndpointCancelProxyEndpointMessage : TunnelEndpointMessage
    {
        /// <summary>
        /// The name passed to the base must equal the attribute value "cp", because Name itself is
        /// not serialized.
        /// </summary>
        public TunnelEndpointCancelProxyEndpointMessage(TunnelEndpointCancelProxyRequest payload)
            : base("cp")
        {
            Payload = payload;
        }

        public TunnelEndpointCancelProxyRequest Payload { get; }
    }
}
