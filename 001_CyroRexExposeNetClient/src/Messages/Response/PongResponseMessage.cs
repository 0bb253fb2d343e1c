/*
 * Response for "pong", keeping its data as a DeferredJsonObject.
 */
using CyroRex.DeferredObject.Json;

namespace CyroRex.Expose.Net.Client.Messages.Response;

public sealed class PongResponseMessage : ResponseMessage<DeferredJsonObject>
{
    public PongResponseMessage()
        : base("pong")
    { }
}
