/*
 * Carries a withdraw receipt registration request. One constructor copies ExternalId and wraps
 * Data from the domain request. ToRequest validates the DTO before converting it back.
 */
using CommunityToolkit.Diagnostics;
using Newtonsoft.Json;
using WellaLio.Validation;

namespace WellaLio.API.DTOs;

[JsonObject(MemberSerialization = MemberSerialization.OptOut)]
public sealed class RegisterWithdrawReceiptRequestDTO : RegisterReceiptRequestDTO<WithdrawReceiptDTO>
{
    public RegisterWithdrawReceiptRequestDTO()
    {
    }

    public RegisterWithdrawReceiptRequestDTO(RegisterWithdrawReceiptRequest request)
    {
        Guard.IsNotNull(request, nameof(request));

        ExternalId = request.ExternalId;
        Data = new WithdrawReceiptDTO(request.Data);
    }

    public RegisterWithdrawReceiptRequest ToRequest()
    {
        // Validation comes first, so the conversion below only sees a DTO that was checked against
        // the withdraw request rules.
        Validator.EnsureValidity<RegisterWithdrawReceiptRequestDTOValidator, RegisterWithdrawReceiptRequestDTO>(this);

        var receipt = Data?.ToReceipt();
        return new RegisterWithdrawReceiptRequest(ExternalId, receipt);
    }
}
