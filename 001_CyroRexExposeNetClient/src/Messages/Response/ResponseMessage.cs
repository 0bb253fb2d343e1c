/*
 * Base for server responses. EnsureSuccess does nothing unless a subclass throws, and EnsureResult
 * pulls out a typed payload.
 */
using Newtonsoft.Json;
using System.Diagnostics.CodeAnalysis;

namespace CyroRex.Expose.Net.Client.Messages.Response;

public abstract class ResponseMessage : Message
{
    protected ResponseMessage(string eventName)
        : base(eventName)
    { }

    internal virtual void EnsureSuccess()
    {
    }

    internal TResult EnsureResult<TResult>()
        where TResult : class
    {
        // The type test needs the exact generic type. Asking a CreateProxyResponseMessage for
        // CreateProxyResponse returns Data, while any other TResult throws
        // InvalidOperationException.
        if (this is ResponseMessage<TResult> message)
        {
            return message.Data;
        }

        throw new InvalidOperationException("Unexpected response.");
    }
}

public abstract class ResponseMessage<TData> : ResponseMessage
    where TData : class
{
    protected ResponseMessage(string eventName)
        : base(eventName)
    { }

    [JsonProperty("data", Required = Required.Always, Order = 1)]
    public TData Data { get; set; } = null!;  // Non-null has to be verified on deserialization
}
