/*
 * Delegate that takes a RegistrationOperation and a cancellation token and asynchronously returns
 * a RegistrationOperation.
 */
using System.Threading;
using System.Threading.Tasks;
using Registration;

namespace Adapters
{
    internal delegate Task<RegistrationOperation> RetryRequestHandler(RegistrationOperation operation, CancellationToken cancellationToken);
}
