/*
 * Holds the identity and registration request needed to print a copy of a receipt. Both are
 * required, and a null argument throws ArgumentNullException.
 */
using System;
using WellaLio.Core.Data;

namespace WellaLio.Core.Printing
{
    public sealed class ReceiptCopyPrintContext
    {
        public ReceiptCopyPrintContext(Identity identity, ReceiptRegistrationRequest request)
        {
            Identity = identity ?? throw new ArgumentNullException(nameof(identity));
            Request = request ?? throw new ArgumentNullException(nameof(request));
        }

        public Identity Identity { get; }
        public ReceiptRegistrationRequest Request { get; }
    }
}
