/*
 * Adapts an NWS4 AuthorizationHeaderSigner to the IHttpRequestMessageSigner interface, turning
 * ApiCredentials into the NWS4 public and private key pair before signing each request.
 */
using CommunityToolkit.Diagnostics;
using Microsoft.Extensions.Logging;
using CyroRex.NWS4;
using Credentials = CyroRex.NWS4.Credentials;

namespace CyroRex.Expose.Net;

public sealed class NWS4AuthorizationHeaderSigner : IHttpRequestMessageSigner
{
    private readonly AuthorizationHeaderSigner _authorizationHeaderSigner;

    public NWS4AuthorizationHeaderSigner(IDateTimeProvider dateTimeProvider, ILoggerFactory loggerFactory)
    {
        Guard.IsNotNull(dateTimeProvider);
        Guard.IsNotNull(loggerFactory);

        var logger = loggerFactory.CreateLogger<AuthorizationHeaderSigner>();
        var options = new AuthorizationHeaderSignerOptions();
        // The signer is built once with default options and reused for every request; the injected
        // date-time provider supplies the timestamp used when signing.
        _authorizationHeaderSigner = new AuthorizationHeaderSigner(options, dateTimeProvider, logger);
    }

    public Task SignRequestAsync(HttpRequestMessage requestMessage, ApiCredentials credentials, CancellationToken cancellationToken = default)
    {
        Guard.IsNotNull(credentials);

        // The key pair is taken from the credentials on every call, so one signer instance can
        // sign requests for different accounts.
        var nws4Credentials = new Credentials(credentials.PublicKey, credentials.PrivateKey);
        return _authorizationHeaderSigner.SignRequestAsync(requestMessage, nws4Credentials.PublicKey, nws4Credentials.PrivateKey, cancellationToken);
    }
}
