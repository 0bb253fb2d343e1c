/*
 * Wraps a receipt registration request as a register-result request. It copies the request's id,
 * external id, header date and sending count, and keeps the receipt payload strongly typed.
 */
using System;

namespace WellaLio.Core.Data
{
    public sealed class RegisterReceiptResultRequest : RegisterResultRequest
    {
        public RegisterReceiptResultRequest(Guid id, ID externalId, DateTimeOffset date, uint sendingCount, ReceiptRegistrationRequestReceipt data) 
            : base(id, externalId, date, sendingCount, data)
        {

        }

        /// <summary>
        /// This cast cannot fail, because the only constructor takes a
        /// ReceiptRegistrationRequestReceipt and passes it to the base as its data.
        /// </summary>
        public new ReceiptRegistrationRequestReceipt Data => (ReceiptRegistrationRequestReceipt)base.Data;

        #region Internal

        /// <summary>
        /// A null request throws ArgumentNullException here, and a null Data is rejected by the
        /// base constructor.
        /// </summary>
        internal static RegisterReceiptResultRequest FromRegistrationRequest(ReceiptRegistrationRequest request)
        {
            if (request == null)
            {
                throw new ArgumentNullException(nameof(request));
            }

            return new RegisterReceiptResultRequest(
                request.Id,
                request.ExternalId,
                request.Header.RequestDate,
                request.Header.SendingCount,
                request.Data);
        }

        #endregion Internal
    }
}
