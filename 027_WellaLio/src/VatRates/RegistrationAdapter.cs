/*
 * Wraps a handler typed to one request and result pair as the untyped RegistrationResultHandler;
 * ToDelegate builds the adapter and hands out its ExecuteAsync, which narrows each incoming
 * request before calling the handler.
 */
using WellaLio;
using WellaLio.Core.Data;

namespace VatRates;

internal sealed class RegistrationAdapter<TRequest, TResult>
    where TRequest : RegistrationRequest
    where TResult : RegistrationResult
{
    private readonly RegistrationRequestHandler<TRequest, TResult> handler;

    public RegistrationAdapter(RegistrationRequestHandler<TRequest, TResult> handler)
    {
        this.handler = handler ?? throw new ArgumentNullException(nameof(handler));
    }

    /// <summary>
    /// The cast throws InvalidCastException unless the request is a TRequest, while a null request
    /// passes through to the handler.
    /// </summary>
    public async Task<RegistrationResult> ExecuteAsync(RegistrationRequest request, CancellationToken cancellationToken)
    {
        return await this.handler.Invoke((TRequest)request, cancellationToken).ConfigureAwait(false);
    }

    public static RegistrationResultHandler ToDelegate(RegistrationRequestHandler<TRequest, TResult> handler)
    {
        return new RegistrationResultHandler(new RegistrationAdapter<TRequest, TResult>(handler).ExecuteAsync);
    }
}
