/*
 * Stores a receipt registration request record as a nested request DTO plus the raw request text,
 * and rebuilds the record from these two values.
 */
using System;

namespace WellaLio.Storage.DTOs
{
    internal sealed class ReceiptRegistrationRequestRecordDTO
    {
        public ReceiptRegistrationRequestRecordDTO()
        {

        }

        public ReceiptRegistrationRequestRecordDTO(
            ReceiptRegistrationRequestRecord model)
        {
            if (model == default(ReceiptRegistrationRequestRecord))
            {
                throw new ArgumentNullException(nameof(model));
            }

            // The request is always wrapped, so the nested DTO constructor receives model.Request
            // whatever its value.
            Request = new ReceiptRegistrationRequestDTO(model.Request);
            RawRequest = model.RawRequest;
        }

        public ReceiptRegistrationRequestDTO Request { get; set; }

        public string RawRequest { get; set; }

        /// <summary>
        /// A null Request gives a record with a null request; RawRequest is passed through
        /// unchanged.
        /// </summary>
        public ReceiptRegistrationRequestRecord ToReceiptRegistrationRequestRecord()
            => new ReceiptRegistrationRequestRecord(
                Request?.ToReceiptRegistrationRequest(),
                RawRequest);
    }
}
