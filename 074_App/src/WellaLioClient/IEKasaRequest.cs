/*
 * Describes one call that pairs a Uri and payload with an optional client certificate and timeout.
 * GetResponseAsync returns a wrapped response, while GetResultAsync returns only the result.
 */
using System;
using System.Security.Cryptography.X509Certificates;
using System.Threading;
using System.Threading.Tasks;

namespace WellaLioClient;

public interface IEKasaRequest<TResult> where TResult : class
{
    Uri Uri { get; }

    object Payload { get; }

    X509Certificate2? Certificate { get; }

    int Timeout { get; set; }

    void SetCertificate(X509Certificate2 certificate);

    Task<IEKasaResponse<TResult>> GetResponseAsync(CancellationToken cancellationToken);

    Task<TResult> GetResultAsync(CancellationToken cancellationToken);

    GarleLiaRequestMessage GetRequestMessage();
}
