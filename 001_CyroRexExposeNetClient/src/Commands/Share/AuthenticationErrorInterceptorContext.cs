/*
 * Carries what an authentication-error interceptor needs: the shared URL, the candidate
 * subdomains, the server host and a shared item bag. Only this assembly can construct it, and
 * every property is read-only after construction.
 */
namespace CyroRex.Expose.Net.Client.Commands.Share;

public sealed class AuthenticationErrorInterceptorContext
{
    internal AuthenticationErrorInterceptorContext(Uri sharedUrl, IReadOnlyList<string> subdomains, string serverHost, IDictionary<string, object?> items)
    {
        SharedUrl = sharedUrl;
        Subdomains = subdomains;
        ServerHost = serverHost;
        Items = items;
    }
        
    public Uri SharedUrl { get; }

    public IReadOnlyList<string> Subdomains { get; }
        
    public string ServerHost { get; }
        
    public IDictionary<string, object?> Items { get; }
}
