/*
 * Turns error events into exceptions: checking any of these responses for success throws
 * SocketResponseException holding its error data. The non-generic form serves the plain "error"
 * event.
 */
using Newtonsoft.Json;
using CyroRex.Expose.Net.Client.Exceptions;

namespace CyroRex.Expose.Net.Client.Messages.Response;

public abstract class ErrorResponseMessage<TError> : ResponseMessage<TError>
    where TError : Error
{
    public ErrorResponseMessage(string eventName)
        : base(eventName)
    { }

    internal override void EnsureSuccess()
    {
        throw new SocketResponseException(Data);
    }
}

public sealed class ErrorResponseMessage : ErrorResponseMessage<Error>
{
    public ErrorResponseMessage()
        : base("error")
    { }
}
