using System;
using System.Security.Cryptography.X509Certificates;
using System.ServiceModel;
using System.Threading;
using System.Threading.Tasks;
using WellaLioClient.DTOs;

namespace WellaLioClient
{
    /// <summary>
    /// A signed receipt registration request to the garleLia service.
    /// </summary>
    public sealed class GarleLiaRegisterReceiptRequest : GarleLiaRequest, IEKasaRequest<RegisterReceiptResponse>
    {
        public GarleLiaRegisterReceiptRequest(Uri uri, RegisterReceiptRequest receipt, X509Certificate2 certificate)
            : base(uri, receipt, certificate)
        {
        }

        /// <summary>
        /// Sends the request; a SOAP fault in the reply becomes the response's Error.
        /// </summary>
        public async Task<GarleLiaRegisterReceiptResponse> GetResponseAsync(CancellationToken cancellationToken)
        {
            GarleLiaResponseMessage responseMessage = await GetRequestMessage().GetResponseAsync(cancellationToken).ConfigureAwait(false);

            return responseMessage.IsFault
                ? new GarleLiaRegisterReceiptResponse(this, responseMessage, responseMessage.CreateFaultException())
                : new GarleLiaRegisterReceiptResponse(this, responseMessage, responseMessage.DeserializeBody<RegisterReceiptResponse>());
        }

        async Task<IEKasaResponse<RegisterReceiptResponse>> IEKasaRequest<RegisterReceiptResponse>.GetResponseAsync(CancellationToken cancellationToken) =>
            await GetResponseAsync(cancellationToken).ConfigureAwait(false);

        /// <summary>
        /// The reply's result, or its fault thrown.
        /// </summary>
        public async Task<RegisterReceiptResponse> GetResultAsync(CancellationToken cancellationToken)
        {
            GarleLiaRegisterReceiptResponse response = await GetResponseAsync(cancellationToken).ConfigureAwait(false);
            return response.IsSuccessful ? response.Result : throw response.Error;
        }
    }

    /// <summary>
    /// A signed location registration request to the garleLia service.
    /// </summary>
    public sealed class GarleLiaRegisterLocationRequest : GarleLiaRequest, IEKasaRequest<RegisterLocationResponse>
    {
        public GarleLiaRegisterLocationRequest(Uri uri, RegisterLocationRequest location, X509Certificate2 certificate)
            : base(uri, location, certificate)
        {
        }

        /// <summary>
        /// Sends the request; a SOAP fault in the reply becomes the response's Error.
        /// </summary>
        public async Task<GarleLiaRegisterLocationResponse> GetResponseAsync(CancellationToken cancellationToken)
        {
            GarleLiaResponseMessage responseMessage = await GetRequestMessage().GetResponseAsync(cancellationToken).ConfigureAwait(false);

            return responseMessage.IsFault
                ? new GarleLiaRegisterLocationResponse(this, responseMessage, responseMessage.CreateFaultException())
                : new GarleLiaRegisterLocationResponse(this, responseMessage, responseMessage.DeserializeBody<RegisterLocationResponse>());
        }

        async Task<IEKasaResponse<RegisterLocationResponse>> IEKasaRequest<RegisterLocationResponse>.GetResponseAsync(CancellationToken cancellationToken) =>
            await GetResponseAsync(cancellationToken).ConfigureAwait(false);

        /// <summary>
        /// The reply's result, or its fault thrown.
        /// </summary>
        public async Task<RegisterLocationResponse> GetResultAsync(CancellationToken cancellationToken)
        {
            GarleLiaRegisterLocationResponse response = await GetResponseAsync(cancellationToken).ConfigureAwait(false);
            return response.IsSuccessful ? response.Result : throw response.Error;
        }
    }

    /// <summary>
    /// The garleLia reply to a receipt registration: the registered receipt or a fault.
    /// </summary>
    public sealed class GarleLiaRegisterReceiptResponse : GarleLiaResponse<RegisterReceiptResponse>
    {
        internal GarleLiaRegisterReceiptResponse(IEKasaRequest<RegisterReceiptResponse> request, GarleLiaResponseMessage responseMessage, RegisterReceiptResponse result)
            : base(request, responseMessage, result)
        {
        }

        internal GarleLiaRegisterReceiptResponse(IEKasaRequest<RegisterReceiptResponse> request, GarleLiaResponseMessage responseMessage, FaultException error)
            : base(request, responseMessage, error)
        {
        }
    }

    /// <summary>
    /// The garleLia reply to a location registration: its header and warning, or a fault.
    /// </summary>
    public sealed class GarleLiaRegisterLocationResponse : GarleLiaResponse<RegisterLocationResponse>
    {
        internal GarleLiaRegisterLocationResponse(IEKasaRequest<RegisterLocationResponse> request, GarleLiaResponseMessage responseMessage, RegisterLocationResponse result)
            : base(request, responseMessage, result)
        {
        }

        internal GarleLiaRegisterLocationResponse(IEKasaRequest<RegisterLocationResponse> request, GarleLiaResponseMessage responseMessage, FaultException error)
            : base(request, responseMessage, error)
        {
        }
    }
}
