/*
 * Outcome of one processed proxy request: the converted response plus the subdomain, request id
 * and optional secret copied from the request.
 */
using CyroRex.Expose.Net.Proxy;
using CyroRex.Expose.Net.Subdomains;
using CyroRex.Expose.Net.Tunneling;


namespace CyroRex.Expose.Net;

internal sealed record TunnelEndpointProxyResult(
    SubdomainName Subdomain,
    ProxyRequestId RequestId,
    HttpResponse Response,
    string? Secret);
