/*
 * Adds the receipt-specific response to the shared record fields: the creation date, the request
 * reference and the raw response. The base constructor fills those shared fields first.
 */
using System;

namespace WellaLio.Storage.DTOs
{
    internal sealed class ReceiptRegistrationResponseRecordDTO : RegistrationResponseRecordDTO
    {
        public ReceiptRegistrationResponseRecordDTO()
        {

        }

        public ReceiptRegistrationResponseRecordDTO(
            ReceiptRegistrationResponseRecord model)
            : base(model)
        {
            if (model == default(ReceiptRegistrationResponseRecord))
            {
                throw new ArgumentNullException(nameof(model));
            }

            // The response is always wrapped, so the nested DTO constructor receives
            // model.Response as it is.
            Response = new ReceiptRegistrationResponseDTO(model.Response);
        }

        public ReceiptRegistrationResponseDTO Response { get; set; }

        /// <summary>
        /// Null nested parts convert to null instead of throwing, and CreateDate and RawResponse
        /// are passed through unchanged.
        /// </summary>
        public ReceiptRegistrationResponseRecord ToReceiptRegistrationResponseRecord()
        {
            var request = Request?.ToRegistrationResponseRequest();
            var response = Response?.ToReceiptRegistrationResponse();

            return new ReceiptRegistrationResponseRecord(
                CreateDate, request, response, RawResponse);
        }
    }
}
