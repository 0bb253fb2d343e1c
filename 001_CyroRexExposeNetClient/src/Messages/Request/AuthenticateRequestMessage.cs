/*
 * Request message with the event name "authenticate" that wraps the authentication payload as its
 * data.
 */
namespace CyroRex.Expose.Net.Client.Messages.Request;

internal sealed class AuthenticateRequestMessage
    : RequestMessage<AuthenticateRequest>
{
    public AuthenticateRequestMessage(AuthenticateRequest authenticate)
        : base("authenticate")
    {
        Data = authenticate;
    }
}
