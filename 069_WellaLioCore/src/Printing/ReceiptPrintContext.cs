using System;
using WellaLio.Core.Data;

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

        public Identity Identity { get; }
        public ReceiptRegistrationRequest Request { get; }
        public ReceiptRegistrationResult Result { get; }
        /// <summary>
        /// Registration state depends only on whether a result was supplied.
        /// </summary>
        public bool IsRegistered => Result != null;
    }
}
