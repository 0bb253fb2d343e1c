/*
 * Closes the generic receipt request context over the invoice request and receipt DTOs, adding no
 * members.
 */
using Newtonsoft.Json;


namespace WellaLio.API.DTOs
{
    [JsonObject(MemberSerialization = MemberSerialization.OptIn)]
    public class RegisterInvoiceReceiptRequestContextDTO : RegisterReceiptRequestContextDTO<RegisterInvoiceReceiptRequestDTO, InvoiceReceiptDTO>
    {
    }
}
