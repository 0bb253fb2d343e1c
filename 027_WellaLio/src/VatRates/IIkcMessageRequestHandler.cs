/*
 * Declares an async handler delegate that takes an IkcMessageContext and returns a new one, with T
 * limited to RegistrationResult types.
 */
#nullable enable
using System.Threading;
using System.Threading.Tasks;
using WellaLio;
using WellaLio.Core.Data;

namespace VatRates
{
	internal delegate Task<IkcMessageContext<T>> IkcMessageRequestHandler<T>(IkcMessageContext<T> requestContext, CancellationToken cancellationToken) where T : RegistrationResult;
}
