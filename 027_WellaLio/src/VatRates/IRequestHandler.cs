/*
 * Declares a generic async delegate that maps a RegistrationRequest subtype to a
 * RegistrationResult subtype, with cancellation.
 */
#nullable enable
using System.Threading;
using System.Threading.Tasks;
using WellaLio;
using WellaLio.Core.Data;

namespace VatRates
{
	internal delegate Task<TResponse> RequestHandler<TRequest, TResponse>(TRequest request, CancellationToken cancellationToken) where TRequest : RegistrationRequest where TResponse : RegistrationResult;
}
