/*
 * Response for the "createProxy" event, carrying a CreateProxyResponse payload.
 */
namespace CyroRex.Expose.Net.Client.Messages.Response;

public sealed class CreateProxyResponseMessage : ResponseMessage<CreateProxyResponse>
{
    public CreateProxyResponseMessage()
        : base("createProxy")
    { }
}
