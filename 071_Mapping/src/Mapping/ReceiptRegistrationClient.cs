/*
 * Sends a receipt registration request and adapts its outcome the same way as the location client.
 * A successful reply becomes a ReceiptRegistrationResponse, a client-library registration
 * exception is rethrown as the core type, and a WebException becomes a NetworkException.
 */
using WellaLio;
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

sealed class ReceiptRegistrationClient : ClientRequestBase<ReceiptRegistrationResult>
{
	private readonly WellaLioClient.GarleLiaRegisterReceiptRequest request;

	public ReceiptRegistrationClient(WellaLioClient.GarleLiaRegisterReceiptRequest request) : base(request)
	{
		this.request = request ?? throw new ArgumentNullException(nameof(request));
	}

	public override async Task<IEKasaClientResponse<ReceiptRegistrationResult>> GetResponseAsync(CancellationToken cancellationToken)
	{
		GarleLiaRegisterReceiptResponse response;

		try
		{
			response = await this.request
				.GetResponseAsync(cancellationToken)
				.ConfigureAwait(false);
		}
		catch (WellaLioClient.Exceptions.GarleLiaRegistrationException ex)
		{
			var error = new GarleLiaError(ex.Message, default(int?));
			// Unlike the location client, the rethrown exception keeps the library message as its
			// own text instead of the shared registration error text.
			throw new WellaLio.Core.Exceptions.GarleLiaRegistrationException(ex.Message, error, ex);
		}
		catch (WebException ex)
		{
			throw new NetworkException(Resources.REGISTRATION_ERROR, ex);
		}

		return new ReceiptRegistrationResponse(response);
	}
}
