/*
 * Async factory that builds an HTTP response for a given request message.
 */
namespace CyroRex.Expose.Net;

public delegate Task<HttpResponseMessage> DenyResponseMessageFactoryAsyncDelegate(HttpRequestMessage requestMessage, CancellationToken cancellationToken);
