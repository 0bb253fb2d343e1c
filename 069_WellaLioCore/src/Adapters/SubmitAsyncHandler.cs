/*
 * Turns handlers typed for one request subtype into the untyped delegates the rest of the code
 * stores. Each adapter keeps the typed delegate. ToDelegate binds the adapter's ExecuteAsync into
 * a new untyped delegate. ExecuteAsync casts the incoming RegistrationRequest to T0, awaits the
 * typed call and hands back its result as the base type. SubmitHandlerAdapter does this for submit
 * handlers, and RetryRequestAdapter does it for factories that build a retry request.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using WellaLio.Core.Data;

namespace Adapters
{
    internal sealed class SubmitHandlerAdapter<T0, T1>
        where T0 : RegistrationRequest
        where T1 : RegistrationResult
    {
        private readonly SubmitAsyncHandler<T0, T1> receiptRegistartionHandlerFunc;

        public SubmitHandlerAdapter(SubmitAsyncHandler<T0, T1> receiptRegistartionHandler)
        {
            receiptRegistartionHandlerFunc = receiptRegistartionHandler ?? throw new ArgumentNullException(nameof(receiptRegistartionHandler));
        }

        public async Task<RegistrationResult> ExecuteAsync(RegistrationRequest request, CancellationToken cancellationToken)
        {
            // The cast throws InvalidCastException when the request is not a T0, so the untyped
            // delegate must only be given requests of that subtype.
            return await receiptRegistartionHandlerFunc((T0)request, cancellationToken)
                .ConfigureAwait(false);
        }

        public static SubmitAsyncHandler ToDelegate(SubmitAsyncHandler<T0, T1> receiptRegistartionHandler)
        {
            // Each call creates a new adapter instance, which the returned delegate keeps alive as
            // its target.
            return new SubmitAsyncHandler(new SubmitHandlerAdapter<T0, T1>(receiptRegistartionHandler).ExecuteAsync);
        }
    }

    internal sealed class RetryRequestAdapter<T0>
        where T0 : RegistrationRequest
    {
        private readonly RetryRequestAsyncFactoryHandler<T0> retryRequestAsyncFactoryHandler;

        public RetryRequestAdapter(RetryRequestAsyncFactoryHandler<T0> retryRequestAsyncFactoryHandler)
        {
            this.retryRequestAsyncFactoryHandler = retryRequestAsyncFactoryHandler ?? throw new ArgumentNullException(nameof(retryRequestAsyncFactoryHandler));
        }

        public async Task<RegistrationRequest> ExecuteAsync(RegistrationRequest request, CancellationToken cancellationToken)
        {
            // The same cast rule applies here: a request that is not a T0 fails with
            // InvalidCastException before the factory runs.
            return await retryRequestAsyncFactoryHandler((T0)request, cancellationToken)
                .ConfigureAwait(false);
        }

        public static RetryRequestAsyncFactoryHandler ToDelegate(RetryRequestAsyncFactoryHandler<T0> retryRequestAsyncFactoryHandler)
        {
            return new RetryRequestAsyncFactoryHandler(new RetryRequestAdapter<T0>(retryRequestAsyncFactoryHandler).ExecuteAsync);
        }
    }
}
