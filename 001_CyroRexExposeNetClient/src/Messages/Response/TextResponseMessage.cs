/*
 * Abstract base for response messages whose data is Text.
 */
namespace CyroRex.Expose.Net.Client.Messages.Response;

public abstract class TextResponseMessage
    : ResponseMessage<Text>
{
    protected TextResponseMessage(string eventName)
        : base(eventName)
    {
    }
}
