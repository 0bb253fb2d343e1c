/*
 * Delegates that take a registration request and a cancellation token and asynchronously return a
 * request. The generic form keeps the TRequest type, and the other uses the base
 * RegistrationRequest.
 */
using System.Threading;
using System.Threading.Tasks;

namespace WellaLio.Core.Data
{
    public delegate Task<TRequest> RetryRequestAsyncFactoryHandler<TRequest>(TRequest request, CancellationToken cancellationToken) where TRequest : RegistrationRequest;

    public delegate Task<RegistrationRequest> RetryRequestAsyncFactoryHandler(RegistrationRequest request, CancellationToken cancellationToken);
}
