/*
 * Stores a receipt registration result by adding optional receipt data to the header and warning
 * kept by the base class, and rebuilds the result from all three.
 */
using System;

namespace WellaLio.Storage.DTOs
{
    internal sealed class ReceiptRegistrationResultDTO : RegistrationResultDTO
    {
        public ReceiptRegistrationResultDTO()
        {

        }

        public ReceiptRegistrationResultDTO(
            ReceiptRegistrationResult model)
            : base(model)
        {
            if (model == default(ReceiptRegistrationResult))
            {
                throw new ArgumentNullException(nameof(model));
            }

            // Absent receipt data stays null rather than an empty DTO.
            if (model.ReceiptData != default)
            {
                ReceiptData = new ReceiptRegistrationResponseReceiptDataDTO(model.ReceiptData);
            }
        }

        public ReceiptRegistrationResponseReceiptDataDTO ReceiptData { get; set; }

        /// <summary>
        /// Each of the three parts converts only when present, so any missing part reaches the
        /// result as null.
        /// </summary>
        public ReceiptRegistrationResult ToReceiptRegistrationResult()
        {
            var header = Header?.ToRegistrationResultHeader();
            var warning = Warning?.ToRegistrationResultWarning();
            var receiptData = ReceiptData?.ToReceiptRegistrationResultReceiptData();
            return new ReceiptRegistrationResult(header, warning, receiptData);
        }
    }
}
