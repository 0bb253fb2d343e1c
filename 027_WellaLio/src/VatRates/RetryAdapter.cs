/*
 * Wraps a retry factory typed to one request kind as the untyped RetryRequestAsyncFactoryHandler,
 * whose ExecuteAsync narrows the incoming request and returns the request the factory produces.
 */
using WellaLio;
using WellaLio.Core.Data;

namespace VatRates;

internal sealed class RetryAdapter<TRequest>
    where TRequest : RegistrationRequest
{
    private readonly RetryRequestAsyncFactoryHandler<TRequest> handler;

    public RetryAdapter(RetryRequestAsyncFactoryHandler<TRequest> handler)
    {
        this.handler = handler ?? throw new ArgumentNullException(nameof(handler));
    }

    /// <summary>
    /// Callers must pass a TRequest or the cast throws InvalidCastException; the awaited result
    /// comes back as the base request type.
    /// </summary>
    public async Task<RegistrationRequest> ExecuteAsync(RegistrationRequest request, CancellationToken cancellationToken)
    {
        return await this.handler.Invoke((TRequest)request, cancellationToken).ConfigureAwait(false);
    }

    public static RetryRequestAsyncFactoryHandler ToDelegate(RetryRequestAsyncFactoryHandler<TRequest> handler)
    {
        return new RetryRequestAsyncFactoryHandler(new RetryAdapter<TRequest>(handler).ExecuteAsync);
    }
}
