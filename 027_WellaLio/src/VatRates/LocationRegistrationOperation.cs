/*
 * Sends one location-registration request and wraps its response in a successful operation result,
 * turning client failures into the core library's exceptions. The constructor passes the request
 * to the base class and rejects null. A client registration error becomes a registration exception
 * whose error is built from the client message with no code. A WebException becomes a
 * NetworkException, and any other exception propagates unchanged.
 */
using Assertions;
using ChduLite.Initialization;
using GarleLia.Results;
using WellaLio;
using System.Net;
using WellaLio.Core.Data;

namespace VatRates;

internal sealed class LocationRegistrationOperation : AsyncRegistrationBase<LocationRegistrationResult>
{
    private readonly WellaLioClient.GarleLiaRegisterLocationRequest _request;

    public LocationRegistrationOperation(WellaLioClient.GarleLiaRegisterLocationRequest aRequest) : base(aRequest)
    {
        _request = aRequest ?? throw new ArgumentNullException(nameof(aRequest));
    }

    /// <summary>
    /// Uses the same error mapping as receipt registration, except the thrown exception carries a
    /// fixed message. The server message survives only in the GarleLiaError and the inner exception.
    /// </summary>
    public override async Task<GarleLia.Results.OperationResult<LocationRegistrationResult>> ExecuteAsync(CancellationToken cancellationToken)
    {
        WellaLioClient.GarleLiaRegisterLocationResponse response;
        try
        {
            response = await _request.GetResponseAsync(cancellationToken).ConfigureAwait(false);
        }
        catch (WellaLioClient.Exceptions.GarleLiaRegistrationException registerEx)
        {
            // The error code is left null.
            var serverError = new GarleLiaError(registerEx.Message, default(int?));
            throw new WellaLio.Core.Exceptions.GarleLiaRegistrationException("Cannot do location registration.", serverError, registerEx);
        }
        catch (WebException networkEx)
        {
            throw new WellaLio.Core.Exceptions.NetworkException("todo", networkEx);
        }

        // Only reached when the request returned without throwing.
        OperationResult<LocationRegistrationResult> aResult = new LocationRegistrationCompletion(response);
        return aResult;
    }
}
