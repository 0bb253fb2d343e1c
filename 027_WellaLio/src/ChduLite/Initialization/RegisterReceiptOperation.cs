/*
 * Sends a signed receipt-registration request and returns its result. ExecuteAsync awaits the raw
 * envelope from the cached XmlRequest and wraps it through RegisterReceiptResult2.Create, so a
 * fault envelope becomes a failed result. SendAsync skips that wrapping and asks the request
 * object for the typed response directly. The explicit interface method exposes ExecuteAsync as
 * IResult for generic callers.
 */
using Assertions;
using WellaLioClient.DTOs;
using System;
using System.Threading;
using System.Threading.Tasks;
using VatRates;

namespace ChduLite.Initialization
{
    internal sealed class RegisterReceiptOperation : ServiceRequest, IAsyncOperation<RegisterReceiptResponse>
    {
        public RegisterReceiptOperation(EndpointKind endpoint,
                                        RegisterReceiptRequest payload,
                                        SigningCertificate certificate)
            : base(endpoint, payload, typeof(RegisterReceiptRequest), certificate) { }

        internal RegisterReceiptOperation(Uri requestUri,
                                          RegisterReceiptRequest payload,
                                          SigningCertificate certificate)
            : base(requestUri, payload, typeof(RegisterReceiptRequest), certificate) { }

        /// <summary>
        /// Exceptions thrown by the send itself, such as timeouts or mapped faults, propagate out
        /// of this method rather than becoming a result.
        /// </summary>
        public async Task<RegisterReceiptResult2> ExecuteAsync(CancellationToken cancellationToken)
        {
            ResponseEnvelope response = await this.GetResponse().SendAsync(cancellationToken).ConfigureAwait(continueOnCapturedContext: false);
            RegisterReceiptResult2 result = RegisterReceiptResult2.Create(this, response);

            return result;
        }

        public Task<RegisterReceiptResponse> SendAsync(CancellationToken cancellationToken)
        {
            return this.GetResponse().SendAsync<RegisterReceiptResponse>(cancellationToken);
        }

        /// <summary>
        /// Adapts the strongly typed ExecuteAsync to the interface's IResult return type, so
        /// callers holding only IAsyncOperation get the same result object.
        /// </summary>
        async Task<IResult<RegisterReceiptResponse>> IAsyncOperation<RegisterReceiptResponse>
            .ExecuteAsync(CancellationToken cancellationToken)
        {
            var result = await this.ExecuteAsync(cancellationToken).ConfigureAwait(continueOnCapturedContext: false);

            return result;
        }
    }
}
