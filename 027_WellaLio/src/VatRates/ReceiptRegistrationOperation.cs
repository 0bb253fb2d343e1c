using Assertions;
using ChduLite.Initialization;
using GarleLia.Results;
using WellaLio;
using System.Net;
using WellaLio.Core.Data;

namespace VatRates;

internal sealed class ReceiptRegistrationOperation : AsyncRegistrationBase<ReceiptRegistrationResult>
{
    private readonly WellaLioClient.GarleLiaRegisterReceiptRequest _request;

    public ReceiptRegistrationOperation(WellaLioClient.GarleLiaRegisterReceiptRequest aRequest) : base(aRequest)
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
        WellaLioClient.GarleLiaRegisterReceiptResponse response;
        try
        {
            response = await _request.GetResponseAsync(cancellationToken).ConfigureAwait(false);
        }
        catch (WellaLioClient.Exceptions.GarleLiaRegistrationException registerEx)
        {
            var garleLiaError = new GarleLiaError(registerEx.Message, default(int?));
            throw new WellaLio.Core.Exceptions.GarleLiaRegistrationException(registerEx.Message, garleLiaError, registerEx);
        }
        catch (WebException networkEx)
        {
            throw new WellaLio.Core.Exceptions.NetworkException("todo", networkEx);
        }

        OperationResult<ReceiptRegistrationResult> aResult = new ReceiptRegistrationCompletion(response);
        return aResult;
    }
}
