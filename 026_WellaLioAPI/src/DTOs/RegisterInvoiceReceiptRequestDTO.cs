/*
 * Maps an invoice registration request to its DTO and back. The invoice request validator runs
 * over the DTO before the receipt data is converted into a domain invoice receipt.
 */
using CommunityToolkit.Diagnostics;
using Newtonsoft.Json;

using WellaLio.Validation;

namespace WellaLio.API.DTOs;

[JsonObject(MemberSerialization.OptIn)]
public sealed class RegisterInvoiceReceiptRequestDTO : RegisterReceiptRequestDTO<InvoiceReceiptDTO>
{
    public RegisterInvoiceReceiptRequestDTO() { }
    public RegisterInvoiceReceiptRequestDTO(RegisterInvoiceReceiptRequest request)
    {
        Guard.IsNotNull(request);

        ExternalId = request.ExternalId;
        // Data is rebuilt from request.Data through the receipt DTO's converting constructor.
        Data = new InvoiceReceiptDTO(request.Data);
    }

    public RegisterInvoiceReceiptRequest ToRequest()
    {
        Validator.EnsureValidity<RegisterInvoiceReceiptRequestDTOValidator, RegisterInvoiceReceiptRequestDTO>(this);

        InvoiceReceipt? data = Data?.ToReceipt();

        return new RegisterInvoiceReceiptRequest(ExternalId, data);
    }
}
