/*
 * Response for the "authenticated" event, carrying an AuthenticatedResponse payload.
 */
namespace CyroRex.Expose.Net.Client.Messages.Response;

public sealed class AuthenticatedResponseMessage : ResponseMessage<AuthenticatedResponse>
{
    public AuthenticatedResponseMessage()
        : base("authenticated")
    { }
}
