using Assertions;
using ChduLite.Initialization;
using GarleLia.Results;
using WellaLio;
using System.Net;

namespace VatRates;

internal sealed class ReceiptRegistrationOperation : AsyncRegistrationBase<ReceiptRegistrationResult>
{
    private readonly RegisterReceiptOperation _request;

    public ReceiptRegistrationOperation(RegisterReceiptOperation aRequest) : base(aRequest)
    {
        _request = aRequest ?? throw new ArgumentNullException(nameof(aRequest));
    }

    /// <summary>
    /// A client registration error is rewrapped as the library's registration exception, keeping
    /// its message as an GarleLiaError and as the inner exception. A WebException becomes a
    /// NetworkException, and any other exception passes through unchanged.
    /// </summary>
    public override async Task<GarleLia.Results.OperationResult<ReceiptRegistrationResult>> ExecuteAsync(CancellationToken cancellationToken)
    {
        RegisterReceiptResult2 response;
        try
        {
            response = await _request.ExecuteAsync(cancellationToken).ConfigureAwait(false);
        }
        catch (WellaLioClient.GarleLiaRegistrationException registerEx)
        {
            var garleLiaError = new GarleLiaError(registerEx.Message);
            throw new WellaLio.GarleLiaRegistrationException(registerEx.Message, garleLiaError, registerEx);
        }
        catch (WebException networkEx)
        {
            throw new NetworkException("todo", networkEx);
        }

        OperationResult<ReceiptRegistrationResult> aResult = new ReceiptRegistrationCompletion(response);
        return aResult;
    }
}
