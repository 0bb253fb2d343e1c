/*
 * Gives a client-creating interceptor the shared URL, the subdomain list, the server host and the
 * authentication token before the client is built. Construction is internal and the properties
 * cannot be reassigned, but the Items dictionary is stored as given, so an interceptor can add or
 * change its entries.
 */
namespace CyroRex.Expose.Net.Client.Commands.Share;

public sealed class ClientCreatingInterceptorContext
{
    internal ClientCreatingInterceptorContext(Uri sharedUrl, IReadOnlyList<string> subdomains, string serverHost, string authToken, IDictionary<string, object?> items)
    {
        SharedUrl = sharedUrl;
        Subdomains = subdomains;
        ServerHost = serverHost;
        AuthToken = authToken;
        Items = items;
    }
        
    public Uri SharedUrl { get; }

    public IReadOnlyList<string> Subdomains { get; }
        
    public string ServerHost { get; }

    public string AuthToken { get; }
        
    public IDictionary<string, object?> Items { get; }
}
