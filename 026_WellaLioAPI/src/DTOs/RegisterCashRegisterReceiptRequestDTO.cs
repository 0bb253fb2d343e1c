/*
 * Carries a cash-register receipt registration request across the API boundary. One constructor
 * maps the domain request into DTO form. ToRequest reverses this after running the request
 * validator over the DTO.
 */
using CommunityToolkit.Diagnostics;
using Newtonsoft.Json;

using WellaLio.Validation;

namespace WellaLio.API.DTOs;

[JsonObject(MemberSerialization.OptIn)]
public sealed class RegisterCashRegisterReceiptRequestDTO : RegisterReceiptRequestDTO<CashRegisterReceiptDTO>
{
    public RegisterCashRegisterReceiptRequestDTO() { }
    public RegisterCashRegisterReceiptRequestDTO(RegisterCashRegisterReceiptRequest request)
    {
        // Rejects a null request with an ArgumentNullException before any of its properties are
        // read.
        Guard.IsNotNull(request);

        ExternalId = request.ExternalId;
        Data = new CashRegisterReceiptDTO(request.Data);
    }

    public RegisterCashRegisterReceiptRequest ToRequest()
    {
        // Validation runs first, ahead of any conversion of Data.
        Validator.EnsureValidity<RegisterCashRegisterReceiptRequestDTOValidator, RegisterCashRegisterReceiptRequestDTO>(this);

        CashRegisterReceipt? data = Data?.ToReceipt();

        return new RegisterCashRegisterReceiptRequest(ExternalId, data);
    }
}
