/*
 * Response message for the "subdomainTaken" event, declared without a payload type.
 */
namespace CyroRex.Expose.Net.Client.Messages.Response;

public sealed class SubdomainTakenResponseMessage : ResponseMessage
{
    public SubdomainTakenResponseMessage()
        : base("subdomainTaken")
    {
    }
}
