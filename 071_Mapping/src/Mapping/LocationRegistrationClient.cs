/*
 * Sends a location registration request and turns its outcome into a core client response. The
 * awaited reply is wrapped in a LocationRegistrationResponse. A client-library registration
 * exception becomes a core registration exception with the shared registration error text, and a
 * WebException becomes a NetworkException. Any other exception, including cancellation, passes
 * through unchanged.
 */
namespace Mapping;

using System;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using WellaLio.Core;
using WellaLio.Core.Data;
using WellaLio.Core.Exceptions;
using WellaLioClient;
using WellaLioClient.Exceptions;

sealed class LocationRegistrationClient : ClientRequestBase<LocationRegistrationResult>
{
	private readonly WellaLioClient.GarleLiaRegisterLocationRequest request;

	public LocationRegistrationClient(WellaLioClient.GarleLiaRegisterLocationRequest request) : base(request)
	{
		this.request = request ?? throw new ArgumentNullException(nameof(request));
	}

	public override async Task<IEKasaClientResponse<LocationRegistrationResult>> GetResponseAsync(CancellationToken cancellationToken)
	{
		GarleLiaRegisterLocationResponse response;

		try
		{
			response = await this.request
				.GetResponseAsync(cancellationToken)
				.ConfigureAwait(false);
		}
		catch (WellaLioClient.Exceptions.GarleLiaRegistrationException ex)
		{
			// The error keeps only the library message and carries no code.
			var error = new GarleLiaError(ex.Message, default(int?));
			throw new WellaLio.Core.Exceptions.GarleLiaRegistrationException(Resources.REGISTRATION_ERROR, error, ex);
		}
		catch (WebException ex)
		{
			throw new NetworkException(Resources.REGISTRATION_ERROR, ex);
		}

		return new LocationRegistrationResponse(response);
	}
}
