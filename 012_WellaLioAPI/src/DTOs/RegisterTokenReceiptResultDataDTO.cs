/*
 * Copies only the Id from a receipt registration's receipt data, throwing ArgumentNullException
 * for null data.
 */
using System;

namespace WellaLio.API.DTOs
{
    public sealed class RegisterTokenReceiptResultDataDTO
    {
        public RegisterTokenReceiptResultDataDTO() { }

        public RegisterTokenReceiptResultDataDTO(ReceiptRegistrationResultReceiptData data)
        {
            if (data is null) throw new ArgumentNullException(nameof(data));

            Id = data.Id;
        }

        public string Id { get; set; }
    }
}
