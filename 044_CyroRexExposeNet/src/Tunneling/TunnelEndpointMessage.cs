using Newtonsoft.Json;
using CyroRex.Expose.Net.Serialization.Converters;

namespace CyroRex.Expose.Net.Tunneling
{
    /// <summary>
    /// Abstract class allowing serialize/deserialize JSON message from/to derived classes.
    /// </summary>
    [JsonConverter(typeof(JsonDiscriminatorConverter))]
    [JsonDiscriminatorProperty(nameof(Name))]
    public abstract class TunnelEndpointMessage
    {
        /// <summary>
        /// Derived messages pass their discriminator name here; it selects the concrete type when
        /// JSON is read back.
        /// </summary>
        protected TunnelEndpointMessage(string name)
        {
            Name = name;
        }

        /// <summary>
        /// Ignored as a normal property because the discriminator converter writes it itself;
        /// emitting it twice would duplicate the field.
        /// </summary>
        [JsonIgnore]
        public string Name { get; }
    }
}
