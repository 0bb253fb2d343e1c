using Assertions;
using ChduLite.Initialization;
using GarleLia.Results;
using WellaLio;
using System.Net;
using WellaLio.Core.Data;

namespace VatRates;

internal sealed class LocationRegistrationOperation : AsyncRegistrationBase<LocationRegistrationResult>
{
    private readonly RegisterLocationOperation _request;

    public LocationRegistrationOperation(RegisterLocationOperation aRequest) : base(aRequest)
    {
        _request = aRequest ?? throw new ArgumentNullException(nameof(aRequest));
    }

    /// <summary>
    /// Uses the same error mapping as receipt registration, except the thrown exception carries a
    /// fixed message. The server message survives only in the GarleLiaError and the inner exception.
    /// </summary>
    public override async Task<GarleLia.Results.OperationResult<LocationRegistrationResult>> ExecuteAsync(CancellationToken cancellationToken)
    {
        RegisterLocationResult2 response;
        try
        {
            // Unlike receipt registration, this calls ExecuteRawAsync.
            response = await _request.ExecuteRawAsync(cancellationToken).ConfigureAwait(false);
        }
        catch (WellaLioClient.GarleLiaRegistrationException registerEx)
        {
            var serverError = new GarleLiaError(registerEx.Message);
            throw new WellaLio.GarleLiaRegistrationException("Cannot do location registration.", serverError, registerEx);
        }
        catch (WebException networkEx)
        {
            throw new NetworkException("todo", networkEx);
        }

        OperationResult<LocationRegistrationResult> aResult = new LocationRegistrationCompletion(response);
        return aResult;
    }
}
