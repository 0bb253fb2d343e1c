using System;

namespace WellaLio.Core.Data
{
    /// <summary>
    /// Represents a receipt registration transaction.
    /// </summary>
    public sealed class ReceiptRegistrationExchange : RegistrationExchange<ReceiptRegistrationRequest, ReceiptRegistrationResponse>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ReceiptRegistrationExchange" /> class.
        /// </summary>
        /// <param name="request">The receipt registration request.</param>
        /// <exception cref="ArgumentNullException"><paramref name="request" /> is <c>null</c>.</exception>
        public ReceiptRegistrationExchange(ReceiptRegistrationRequest request)
            : base(request)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ReceiptRegistrationExchange" /> class.
        /// </summary>
        /// <param name="request">The receipt registration request.</param>
        /// <param name="response">The receipt registration response.</param>
        /// <exception cref="ArgumentNullException"><paramref name="request" /> is <c>null</c>.</exception>
        public ReceiptRegistrationExchange(ReceiptRegistrationRequest request, ReceiptRegistrationResponse response)
            : base(request, response)
        {
        }
    }
}
