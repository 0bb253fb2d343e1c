/*
 * Text response bound to the "info" event name.
 */
namespace CyroRex.Expose.Net.Client.Messages.Response;

public sealed class InfoResponseMessage : TextResponseMessage
{
    public InfoResponseMessage()
        : base("info")
    { }
}
