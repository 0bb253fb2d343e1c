/*
 * Maps an invalid-receipt registration request between its domain form and its JSON DTO form. The
 * DTO is validated before it is turned back into a domain request.
 */
using CommunityToolkit.Diagnostics;
using Newtonsoft.Json;

using WellaLio.Validation;

namespace WellaLio.API.DTOs;

[JsonObject(MemberSerialization.OptIn)]
public sealed class RegisterInvalidReceiptRequestDTO : RegisterReceiptRequestDTO<InvalidReceiptDTO>
{
    public RegisterInvalidReceiptRequestDTO() { }
    public RegisterInvalidReceiptRequestDTO(RegisterInvalidReceiptRequest request)
    {
        Guard.IsNotNull(request);

        ExternalId = request.ExternalId;
        Data = new InvalidReceiptDTO(request.Data);
    }

    public RegisterInvalidReceiptRequest ToRequest()
    {
        Validator.EnsureValidity<RegisterInvalidReceiptRequestDTOValidator, RegisterInvalidReceiptRequestDTO>(this);

        // The null-conditional passes a missing Data through as null instead of calling ToReceipt
        // on it.
        InvalidReceipt? data = Data?.ToReceipt();

        return new RegisterInvalidReceiptRequest(ExternalId, data);
    }
}
