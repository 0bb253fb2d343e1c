/*
 * Tunnel message that wraps a server connection-closing notification under the discriminator "cc".
 */
using CyroRex.Expose.Net.Serialization.Converters;

namespace CyroRex.Expose.Net.Tunneling
{
    [JsonDiscriminator("cc")]
    public sealed class TunnelEndpointServerConnectionClosingMessage : TunnelEndpointMessage
    {
        /// <summary>
        /// Passes "cc" to the base so that Name matches the JsonDiscriminator attribute, since the
        /// JSON itself leaves Name out.
        /// </summary>
        public TunnelEndpointServerConnectionClosingMessage(TunnelEndpointServerConnectionClosingNotification payload)
            : base("cc")
        {
            Payload = payload;
        }

        public TunnelEndpointServerConnectionClosingNotification Payload { get; }
    }

}
