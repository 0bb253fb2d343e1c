/*
 * Response for "setMaximumConnectionLength", whose payload reuses the
 * SetMaximumConnectionLengthRequest type.
 */
namespace CyroRex.Expose.Net.Client.Messages.Response;

public sealed class SetMaximumConnectionLengthResponseMessage : ResponseMessage<SetMaximumConnectionLengthRequest>
{
    public SetMaximumConnectionLengthResponseMessage()
        : base("setMaximumConnectionLength")
    { }
}
