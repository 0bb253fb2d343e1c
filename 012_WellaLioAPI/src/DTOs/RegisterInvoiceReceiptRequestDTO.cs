/*
 * Validates an invoice request DTO and converts it into the core registration request, carrying
 * over its external id and converted receipt data.
 */
using Newtonsoft.Json;
using WellaLio.Core.Data;
using WellaLio.Core.Validation.Helpers;


namespace WellaLio.API.DTOs
{
    [JsonObject(MemberSerialization = MemberSerialization.OptIn)]
    public sealed class RegisterInvoiceReceiptRequestDTO : RegisterReceiptRequestDTO<InvoiceReceiptDTO>
    {
        internal RegisterInvoiceReceiptRequest ToRequest()
        {
            Validator.EnsureValidity<RegisterInvoiceReceiptRequestDTOValidator, RegisterInvoiceReceiptRequestDTO>(this);

            // The null-conditional call passes null on to the request when Data is missing.
            InvoiceReceipt data = Data?.ToReceipt();
            var result = new RegisterInvoiceReceiptRequest(
                garleLiaId: (ID)ExternalId,
                data: data
            );

            return result;
        }
    }
}
