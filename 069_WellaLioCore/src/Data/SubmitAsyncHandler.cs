using System.Threading;
using System.Threading.Tasks;

namespace WellaLio.Core.Data
{
    /// <summary>
    /// Represents the method that will handle asynchronous submitting operation.
    /// </summary>
    /// <typeparam name="TRequest">
    ///     Derived type of <see cref="RegistrationRequest"/>
    /// </typeparam>
    /// <typeparam name="TResult">
    ///     Derived type of <see cref="RegistrationResult"/>
    /// </typeparam>
    /// <param name="request">
    ///     The registration request to submit.
    /// </param>
    /// <param name="cancellationToken">
    ///     The cancellation token.
    /// </param>
    /// <returns>
    ///     The task that represents the asynchronous submit operation.
    /// </returns>
    public delegate Task<TResult> SubmitAsyncHandler<TRequest, TResult>(TRequest request, CancellationToken cancellationToken)
        where TRequest : RegistrationRequest
        where TResult : RegistrationResult;

    /// <summary>
    /// Untyped form for callers that do not know the request or result type.
    /// </summary>
    public delegate Task<RegistrationResult> SubmitAsyncHandler(RegistrationRequest request, CancellationToken cancellationToken);
}
