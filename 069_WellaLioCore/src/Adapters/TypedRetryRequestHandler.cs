/*
 * Generic form of RetryRequestHandler: it maps a GenericRegistrationOperation<TResult> to one of
 * the same type asynchronously, with TResult constrained to RegistrationResult.
 */
using System.Threading;
using System.Threading.Tasks;
using Registration;
using WellaLio.Core.Data;

namespace Adapters
{
    internal delegate Task<GenericRegistrationOperation<TResult>> TypedRetryRequestHandler<TResult>(GenericRegistrationOperation<TResult> operation, CancellationToken cancellationToken) where TResult : RegistrationResult;
}
