/*
 * Models the response side of a register result. The base class holds only the processing date,
 * the location variant adds nothing to it, and the receipt variant also carries the receipt data
 * returned by registration.
 */
using System;

namespace WellaLio.Core.Data
{
    public abstract class RegisterResultResponse
    {
        private readonly DateTimeOffset _processDate;

        protected RegisterResultResponse(DateTimeOffset processDate)
        {
            _processDate = processDate;
        }

        public DateTimeOffset ProcessDate => _processDate;
    }

    public sealed class RegisterLocationResultResponse : RegisterResultResponse
    {
        public RegisterLocationResultResponse(DateTimeOffset processDate) 
            : base(processDate)
        {

        }
    }

    public sealed class RegisterReceiptResultResponse : RegisterResultResponse
    {
        private readonly ReceiptRegistrationResultReceiptData _receiptData;

        public RegisterReceiptResultResponse(DateTimeOffset processDate, ReceiptRegistrationResultReceiptData data)
            : base(processDate)
        {
            // Null receipt data throws here, so Data is never null on a constructed instance.
            _receiptData = data ?? throw new ArgumentNullException(nameof(data));
        }

        public ReceiptRegistrationResultReceiptData Data => _receiptData;

        #region Internal

        /// <summary>
        /// Builds the response from the result header's ProcessDate and the result's ReceiptData. A
        /// null result throws ArgumentNullException, and null receipt data is rejected by the
        /// constructor.
        /// </summary>
        internal static RegisterReceiptResultResponse FromRegistrationResult(ReceiptRegistrationResult result)
        {
            if (result == null)
            {
                throw new ArgumentNullException(nameof(result));
            }

            return new RegisterReceiptResultResponse(result.Header.ProcessDate, result.ReceiptData);
        }

        #endregion Internal
    }
}
