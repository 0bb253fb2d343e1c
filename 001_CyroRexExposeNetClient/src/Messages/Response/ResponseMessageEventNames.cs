/*
 * Constant event names for response messages, covering authentication outcomes, taken subdomains,
 * maximum connection length, HTTP and TCP proxy creation, info, warning and error notices, pong,
 * and subdomain generator errors.
 */
namespace CyroRex.Expose.Net.Client.Messages.Response;

public static class ResponseMessageEventNames
{
    public const string Authenticated = "authenticated";
    public const string AuthenticationFailed = "authenticationFailed";
    public const string SubdomainTaken = "subdomainTaken";
    public const string SetMaximumConnectionLength = "setMaximumConnectionLength";
    public const string CreateProxy = "createProxy";
    public const string CreateTcpProxy = "createTcpProxy";
    public const string Info = "info";
    public const string Warning = "warning";
    public const string Error = "error";
    public const string Pong = "pong";
    public const string SubdomainGeneratorError = "subdomainGeneratorError";
}
