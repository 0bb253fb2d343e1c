using System.Threading;
using System.Threading.Tasks;
using WellaLio.Core.Data;

namespace Folders;

/// <summary>
/// Sends a registration request and gives its result.
/// </summary>
internal delegate Task<RegistrationResult> SubmitHandler(RegistrationRequest request, CancellationToken cancellationToken);

/// <summary>
/// Sends a registration request of a known type and gives its typed result.
/// </summary>
internal delegate Task<TResult> SubmitHandler<in TRequest, TResult>(TRequest request, CancellationToken cancellationToken)
    where TRequest : RegistrationRequest
    where TResult : RegistrationResult;
