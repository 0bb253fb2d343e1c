/*
 * Receipt token result, adding the registered receipt's data to the base ProcessDate.
 */
using System;

namespace WellaLio.API.DTOs
{
    public sealed class RegisterTokenReceiptResultDTO : RegisterTokenResultDTO
    {
        public RegisterTokenReceiptResultDTO() { }

        public RegisterTokenReceiptResultDTO(ReceiptRegistrationResult result) : base(result)
        {
            if (result is null) throw new ArgumentNullException(nameof(result));

            // A null ReceiptData makes the data DTO's constructor throw ArgumentNullException.
            Data = new RegisterTokenReceiptResultDataDTO(result.ReceiptData);
        }

        public RegisterTokenReceiptResultDataDTO Data { get; set; }
    }
}
