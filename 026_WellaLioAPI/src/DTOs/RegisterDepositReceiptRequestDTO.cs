/*
 * Carries a deposit receipt registration request across the API boundary. One constructor builds
 * it from the domain request, and ToRequest validates it and converts it back.
 */
using CommunityToolkit.Diagnostics;
using Newtonsoft.Json;
using WellaLio.Validation;

namespace WellaLio.API.DTOs;

[JsonObject(MemberSerialization = MemberSerialization.OptOut)]
public sealed class RegisterDepositReceiptRequestDTO : RegisterReceiptRequestDTO<DepositReceiptDTO>
{
    public RegisterDepositReceiptRequestDTO()
    {
    }

    public RegisterDepositReceiptRequestDTO(RegisterDepositReceiptRequest request)
    {
        Guard.IsNotNull(request, nameof(request));

        ExternalId = request.ExternalId;
        Data = new DepositReceiptDTO(request.Data);
    }

    public RegisterDepositReceiptRequest ToRequest()
    {
        // Validation runs first, so Data is converted only from a DTO that has already been
        // checked against the deposit request rules.
        Validator.EnsureValidity<RegisterDepositReceiptRequestDTOValidator, RegisterDepositReceiptRequestDTO>(this);

        var receipt = Data?.ToReceipt();
        return new RegisterDepositReceiptRequest(ExternalId, receipt);
    }
}
