/*
 * Request message with the event name "registerProxy" whose data is the proxy registration
 * payload.
 */
namespace CyroRex.Expose.Net.Client.Messages.Request;

internal sealed class RegisterProxyRequestMessage
    : RequestMessage<RegisterProxyRequest>
{
    public RegisterProxyRequestMessage(RegisterProxyRequest registerProxy)
        : base("registerProxy")
    {
        Data = registerProxy;
    }
}
