/*
 * Ties a receipt registration response to its request and its raw text; Create derives both the
 * request marker and the typed response from one result.
 */
using System;

namespace WellaLio.Core.Data.Records
{
    public sealed class ReceiptRegistrationResponseRecord : RegistrationResponseRecord
    {
        #region Constructorss

        public ReceiptRegistrationResponseRecord(DateTimeOffset createDate, RegistrationResponseRequest request, ReceiptRegistrationResponse response, string rawResponse)
            : base(createDate, request, response, rawResponse)
        {
        }
        #endregion

        #region Properties

        public new ReceiptRegistrationResponse Response
        {
            get { return (ReceiptRegistrationResponse)base.Response; }
        }

        #endregion

        #region Public methods

        public static ReceiptRegistrationResponseRecord Create(DateTimeOffset createDate, ReceiptRegistrationResult result, string rawResponse)
        {
            if (result == null)
                throw new ArgumentNullException(nameof(result));

            // The request UUID comes from the same result the response is built from, so the pair
            // lines up for the base constructor's UUID check; a null result throws before either
            // is built.
            var request = RegistrationResponseRequest.Create(result);
            var response = new ReceiptRegistrationResponse(result);

            return new ReceiptRegistrationResponseRecord(createDate, request, response, rawResponse);
        }

        #endregion
    }
}
