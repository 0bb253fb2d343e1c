/*
 * Stores the receipt id of a registration result as plain text and turns it back into a
 * GarleLiaReceiptId when the domain object is rebuilt.
 */
using System;

namespace WellaLio.Storage.DTOs
{
    internal sealed class ReceiptRegistrationResponseReceiptDataDTO
    {
        public ReceiptRegistrationResponseReceiptDataDTO()
        {
            
        }

        public ReceiptRegistrationResponseReceiptDataDTO(
            ReceiptRegistrationResultReceiptData model)
        {
            if (model == default(ReceiptRegistrationResultReceiptData))
            {
                throw new ArgumentNullException(nameof(model));
            }

            // The id is kept as text so the stored form needs no GarleLiaReceiptId type.
            Id = model.Id;
        }

        public string Id { get; set; }

        /// <summary>
        /// The text goes back through GarleLiaReceiptId's explicit conversion. It is not checked here
        /// first.
        /// </summary>
        public ReceiptRegistrationResultReceiptData ToReceiptRegistrationResultReceiptData()
            => new ReceiptRegistrationResultReceiptData(
                (GarleLiaReceiptId)Id);
    }
}
