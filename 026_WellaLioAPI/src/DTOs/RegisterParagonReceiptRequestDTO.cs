/*
 * Maps a paragon registration request between domain and DTO form. ToRequest validates the DTO,
 * converts Data when it is present, and builds the domain request from the external id and that
 * data.
 */
using Newtonsoft.Json;

using WellaLio.Validation;

namespace WellaLio.API.DTOs;

[JsonObject(MemberSerialization.OptIn)]
public sealed class RegisterParagonReceiptRequestDTO : RegisterReceiptRequestDTO<ParagonReceiptDTO>
{
    public RegisterParagonReceiptRequestDTO() { }
    public RegisterParagonReceiptRequestDTO(RegisterParagonReceiptRequest request)
    {
        ExternalId = request.ExternalId;
        Data = new ParagonReceiptDTO(request.Data);
    }

    public RegisterParagonReceiptRequest ToRequest()
    {
        Validator.EnsureValidity<RegisterParagonReceiptRequestDTOValidator, RegisterParagonReceiptRequestDTO>(this);

        ParagonReceipt? data = Data?.ToReceipt();

        return new RegisterParagonReceiptRequest(ExternalId, data);
    }
}
