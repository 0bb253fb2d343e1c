/*
 * Value record pairing a subdomain name with a proxy request id.
 */
using CyroRex.Expose.Net.Proxy;
using CyroRex.Expose.Net.Subdomains;

namespace CyroRex.Expose.Net.Tunneling;

public sealed record TunnelEndpointCancelProxyRequest(SubdomainName Subdomain, ProxyRequestId Id);
