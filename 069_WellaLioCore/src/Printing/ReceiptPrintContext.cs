using System;
using WellaLio.Core.Data;
using WellaLio.Core.Exceptions;

namespace WellaLio.Core.Printing
{
    public sealed class ReceiptPrintContext
    {
        /// <summary>
        /// For a receipt not yet registered: Result stays null and IsRegistered is false.
        /// </summary>
        public ReceiptPrintContext(Identity identity, ReceiptRegistrationRequest request) :
            this(identity, request, null)
        {
        }

        public ReceiptPrintContext(Identity identity, ReceiptRegistrationRequest request,
            ReceiptRegistrationResult result)
        {
            Identity = identity ?? throw new ArgumentNullException(nameof(identity));
            Request = request ?? throw new ArgumentNullException(nameof(request));
            Result = result;
        }

        /// <summary>
        /// A receipt whose registration failed or was refused: no result, and the error that
        /// refused it.
        /// </summary>
        public ReceiptPrintContext(Identity identity, ReceiptRegistrationRequest request,
            ReceiptRegistrationResult result, GarleLiaRegistrationException error) :
            this(identity, request, result)
        {
            Error = error;
        }

        /// <summary>
        /// A response that is missing (offline) or unsuccessful gives a context without a result,
        /// carrying the response's error when there is one.
        /// </summary>
        public static ReceiptPrintContext Create(Identity identity, ReceiptRegistrationRequest request,
            IEKasaClientResponse<ReceiptRegistrationResult> response)
        {
            if (response == null || !response.IsSuccessful)
                return new ReceiptPrintContext(identity, request, null, response?.Error);

            return new ReceiptPrintContext(identity, request, response.Result);
        }

        public Identity Identity { get; }
        public ReceiptRegistrationRequest Request { get; }
        public ReceiptRegistrationResult Result { get; }
        public GarleLiaRegistrationException Error { get; }
        public bool HasError => Error != null;
        /// <summary>
        /// Registration state depends only on whether a result was supplied.
        /// </summary>
        public bool IsRegistered => Result != null;
    }
}
