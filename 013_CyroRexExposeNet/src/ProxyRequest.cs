/*
 * Bundles a proxy request's identifier, the incoming request and its outgoing HttpRequestMessage.
 */
using System.Net.Http;
using CyroRex.Expose.Net.Proxy;
using CyroRex.Expose.Net.Tunneling;

namespace CyroRex.Expose.Net;

internal record ProxyRequest(ProxyRequestId Id, HttpRequest Request, HttpRequestMessage RequestMessage);
