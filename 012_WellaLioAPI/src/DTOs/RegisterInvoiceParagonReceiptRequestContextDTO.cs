/*
 * Closes the generic receipt request context over the invoice-paragon request and receipt DTOs,
 * adding no members.
 */
using Newtonsoft.Json;


namespace WellaLio.API.DTOs
{
    [JsonObject(MemberSerialization = MemberSerialization.OptIn)]
    public class RegisterInvoiceParagonReceiptRequestContextDTO : RegisterReceiptRequestContextDTO<RegisterInvoiceParagonReceiptRequestDTO, InvoiceParagonReceiptDTO>
    {
    }
}
