/*
 * Ping request for any payload type; the parameterless form leaves Data at its default.
 */
namespace CyroRex.Expose.Net.Client.Messages.Request;

internal class PingRequestMessage<T>
    : RequestMessage<T>
{
    public PingRequestMessage()
        : base("ping")
    {
    }
        
    public PingRequestMessage(T data)
        : base("ping", data)
    {
    }
}
