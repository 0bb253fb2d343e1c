/*
 * Receipt variant of a token result, adding the registered receipt's identifier on top of the base
 * process date.
 */
using JsonSubTypes;
using Newtonsoft.Json;
using System;

namespace WellaLio.API.DTOs;

public sealed class RegisterTokenReceiptResultDTO : RegisterTokenResultDTO
{
    public RegisterTokenReceiptResultDTO()
    {

    }

    public RegisterTokenReceiptResultDTO(ReceiptRegistrationResult result)
        : base(result)
    {
        if (result == null) throw new ArgumentNullException(nameof(result));

        // ReceiptData must be non-null, or the data DTO constructor throws ArgumentNullException.
        Data = new RegisterTokenReceiptResultDataDTO(result.ReceiptData);
    }

    public RegisterTokenReceiptResultDataDTO Data { get; set; }
}
