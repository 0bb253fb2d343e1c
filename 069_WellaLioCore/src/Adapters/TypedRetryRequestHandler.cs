using System.Threading;
using System.Threading.Tasks;
using Registration;
using WellaLio.Core.Data;

namespace Adapters
{
    /// <summary>
    /// Typed form of RetryRequestHandler, for operations with a known result type.
    /// </summary>
    internal delegate Task<RegistrationOperation<TResult>> TypedRetryRequestHandler<TResult>(RegistrationOperation<TResult> operation, CancellationToken cancellationToken) where TResult : RegistrationResult;
}
