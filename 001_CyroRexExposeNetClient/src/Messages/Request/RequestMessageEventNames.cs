/*
 * Event name constants that match the strings the request message constructors pass to their base.
 */
namespace CyroRex.Expose.Net.Client.Messages.Request;

internal class RequestMessageEventNames
{
    public const string Authenticate = "authenticate";
    public const string RegisterProxy = "registerProxy";
    public const string Ping = "ping";
}
