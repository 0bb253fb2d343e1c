/*
 * Converts an invoice-paragon registration request to and from its DTO. The constructor copies the
 * external id and wraps the receipt data. ToRequest validates the DTO first, then converts Data
 * back and rebuilds the request.
 */
using CommunityToolkit.Diagnostics;
using Newtonsoft.Json;

using WellaLio.Validation;

namespace WellaLio.API.DTOs;

[JsonObject(MemberSerialization.OptIn)]
public sealed class RegisterInvoiceParagonReceiptRequestDTO : RegisterReceiptRequestDTO<InvoiceParagonReceiptDTO>
{
    public RegisterInvoiceParagonReceiptRequestDTO() { }
    public RegisterInvoiceParagonReceiptRequestDTO(RegisterInvoiceParagonReceiptRequest request)
    {
        Guard.IsNotNull(request);

        // ExternalId is copied as is; only the receipt data needs its own DTO wrapper.
        ExternalId = request.ExternalId;
        Data = new InvoiceParagonReceiptDTO(request.Data);
    }

    public RegisterInvoiceParagonReceiptRequest ToRequest()
    {
        Validator.EnsureValidity<RegisterInvoiceParagonReceiptRequestDTOValidator, RegisterInvoiceParagonReceiptRequestDTO>(this);

        InvoiceParagonReceipt? data = Data?.ToReceipt();

        return new RegisterInvoiceParagonReceiptRequest(ExternalId, data);
    }
}
