using WellaLio.Core.Data.Records;

namespace WellaLio.Core.Data
{
    /// <summary>
    /// Represents a receipt registration record transaction.
    /// </summary>
    public sealed class ReceiptRegistrationRecordExchange : RegistrationRecordExchange
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ReceiptRegistrationRecordExchange"/> class.
        /// </summary>
        /// <param name="requestRecord">The request record.</param>
        /// <param name="responseRecord">The response record.</param>
        public ReceiptRegistrationRecordExchange(ReceiptRegistrationRequestRecord requestRecord, ReceiptRegistrationResponseRecord responseRecord)
            : base(requestRecord, responseRecord)
        {
        }

        /// <summary>
        /// Gets the request record.
        /// </summary>
        public new ReceiptRegistrationRequestRecord RequestRecord => (ReceiptRegistrationRequestRecord)base.RequestRecord;

        /// <summary>
        /// Gets the response record.
        /// </summary>
        public new ReceiptRegistrationResponseRecord ResponseRecord => (ReceiptRegistrationResponseRecord)base.ResponseRecord;

        /// <inheritdoc />
        public override RegisterResult ToRegisterResult() => CreateRegisterReceiptResult();

        /// <inheritdoc />
        public override RegistrationExchange ToRegistrationExchange()
        {
            // ResponseRecord can be null when no response was recorded. In that case the exchange
            // holds only the request. RequestRecord is dereferenced directly, so it must be set.
            return new ReceiptRegistrationExchange(
                    RequestRecord.Request,
                    ResponseRecord?.Response);
        }

        /// <summary>
        /// Creates the register receipt result.
        /// </summary>
        public RegisterReceiptResult CreateRegisterReceiptResult() => RegisterReceiptResult.Create(this);
    }
}
