/*
 * Declares a fluent builder: each Set or Unset call returns the builder for chaining, Build yields
 * the IRequest<TResponse>, and a null Certificate means none set.
 */
using System.Security.Cryptography.X509Certificates;

namespace WellaLioClient;

public interface IClientRequestBuilder<TResponse>
{
    public X509Certificate2? Certificate { get; }

    public int Timeout { get; }

    IClientRequestBuilder<TResponse> SetCertificate(X509Certificate2 certificate);

    IClientRequestBuilder<TResponse> UnsetCertificate();

    IClientRequestBuilder<TResponse> SetTimeout(int timeout);

    IClientRequestBuilder<TResponse> UnsetTimeout();

    IRequest<TResponse> Build();
}
