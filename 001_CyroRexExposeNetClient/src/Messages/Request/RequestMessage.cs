/*
 * Base classes for outgoing messages: the untyped one passes the event name to Message, and the
 * generic one adds a typed data payload.
 */
using Newtonsoft.Json;

namespace CyroRex.Expose.Net.Client.Messages.Request;

internal abstract class RequestMessage : Message
{
    protected RequestMessage(string eventName)
        : base(eventName)
    {
    }
}

internal abstract class RequestMessage<TData> : RequestMessage
{
    protected RequestMessage(string eventName)
        : base(eventName)
    {
    }

    protected RequestMessage(string eventName, TData data)
        : base(eventName)
    {
        Data = data;
    }

    /// <summary>
    /// Serialized as "data"; Required.Always makes Json.NET reject a missing or null value.
    /// </summary>
    [JsonProperty("data", Required = Required.Always, Order = 1)]
    public TData Data { get; init; } = default!;
}
