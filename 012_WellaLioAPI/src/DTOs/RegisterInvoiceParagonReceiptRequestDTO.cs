/*
 * Validates an invoice-paragon request DTO and converts it into the core registration request,
 * carrying over its external id and converted receipt data.
 */
using Newtonsoft.Json;
using WellaLio.Core.Data;
using WellaLio.Core.Validation.Helpers;


namespace WellaLio.API.DTOs
{
    [JsonObject(MemberSerialization = MemberSerialization.OptIn)]
    public sealed class RegisterInvoiceParagonReceiptRequestDTO : RegisterReceiptRequestDTO<InvoiceParagonReceiptDTO>
    {
        internal RegisterInvoiceParagonReceiptRequest ToRequest()
        {
            // Validation runs before any conversion or cast below.
            Validator.EnsureValidity<RegisterInvoiceParagonReceiptRequestDTOValidator, RegisterInvoiceParagonReceiptRequestDTO>(this);

            // The null-conditional call passes null on to the request when Data is missing.
            InvoiceParagonReceipt data = Data?.ToReceipt();
            var result = new RegisterInvoiceParagonReceiptRequest(
                garleLiaId: (ID)ExternalId,
                data: data
            );

            return result;
        }
    }
}
