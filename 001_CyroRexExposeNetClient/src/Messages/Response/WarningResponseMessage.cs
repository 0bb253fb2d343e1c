/*
 * Text response message bound to the "warning" event name.
 */
namespace CyroRex.Expose.Net.Client.Messages.Response;

public sealed class WarningResponseMessage
    : TextResponseMessage
{
    public WarningResponseMessage()
        : base("warning")
    {
    }
}
