using System.Net.Http;

namespace CyroRex.Expose.Net;

/// <summary>
/// Signs a request to the Expose API with the given credentials.
/// </summary>
public interface IHttpRequestMessageSigner
{
    Task SignRequestAsync(HttpRequestMessage requestMessage, ApiCredentials credentials, CancellationToken cancellationToken = default);
}
