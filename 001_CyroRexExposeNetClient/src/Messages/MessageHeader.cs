/*
 * Carries only the event name, serialized first and defaulting to an empty string.
 */
using Newtonsoft.Json;

namespace CyroRex.Expose.Net.Client.Messages;

public class MessageHeader
{
    [JsonProperty("event", Required = Required.Always, Order = 0)]
    public virtual string Event { get; init; } = string.Empty;
}
