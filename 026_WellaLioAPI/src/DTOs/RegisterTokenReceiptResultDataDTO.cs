/*
 * Holds the receipt identifier returned by registration. Building it from domain data rejects a
 * null source with ArgumentNullException.
 */
using JsonSubTypes;
using Newtonsoft.Json;
using System;

namespace WellaLio.API.DTOs;

public sealed class RegisterTokenReceiptResultDataDTO
{
    public RegisterTokenReceiptResultDataDTO()
    {

    }

    public RegisterTokenReceiptResultDataDTO(ReceiptRegistrationResultReceiptData data)
    {
        if (data == null) throw new ArgumentNullException(nameof(data));

        Id = data.Id;
    }

    public string Id { get; set; }
}
