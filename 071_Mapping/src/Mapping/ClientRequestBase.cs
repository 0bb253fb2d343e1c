/*
 * Wraps a request prepared by the client library so that callers can read its XML message as
 * unformatted text and await a typed response. Subclasses supply only the typed GetResponseAsync,
 * and the non-generic interface method awaits it and returns the same response.
 */
using System.Threading;
using System.Threading.Tasks;
using System.Xml.Linq;
using WellaLio.Core;
using WellaLio.Core.Data;
using WellaLioClient;
using Cache = WellaLioClient.DTOs;

namespace Mapping
{
    internal abstract class ClientRequestBase<TResult> : IEKasaClientRequest<TResult>
            where TResult : RegistrationResult
    {
        private readonly GarleLiaRequest _garleLiaRequest;

        public ClientRequestBase(GarleLiaRequest garleLiaRequest)
        {
            _garleLiaRequest = garleLiaRequest ?? throw new System.ArgumentNullException(nameof(garleLiaRequest));
        }

        public string ReadContentAsString()
        {
            // The XML is written with formatting disabled, so the text has no added indentation or
            // line breaks.
            return _garleLiaRequest.GetRequestMessage().ToString(false, SaveOptions.DisableFormatting);
        }

        async Task<IEKasaClientResponse> IEKasaClientRequest.GetResponseAsync(CancellationToken cancellation)
        {
            // Awaiting the typed call lets the generic response be returned as the non-generic
            // interface type.
            IEKasaClientResponse<TResult> response = await GetResponseAsync(cancellation);
            return response;
        }

        public abstract Task<IEKasaClientResponse<TResult>> GetResponseAsync(CancellationToken cancellation);
    }
}
