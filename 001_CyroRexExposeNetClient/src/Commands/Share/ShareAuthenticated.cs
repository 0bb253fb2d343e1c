/*
 * Records a share the server accepted: the public URL, the single granted subdomain and the server
 * host, built only inside this assembly.
 */
namespace CyroRex.Expose.Net.Client.Commands.Share;

public sealed class ShareAuthenticated
{
    internal ShareAuthenticated(Uri sharedUrl, string subdomain, string serverHost)
    {
        SharedUrl = sharedUrl;
        Subdomain = subdomain;
        ServerHost = serverHost;
    }
        
    public Uri SharedUrl { get; }

    public string Subdomain { get; }
        
    public string ServerHost { get; }
}
