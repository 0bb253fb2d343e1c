/*
 * Binds the invoice-paragon request and receipt DTO types to the generic request-context base.
 */
using Newtonsoft.Json;

namespace WellaLio.API.DTOs;

[JsonObject(MemberSerialization.OptIn)]
public class RegisterInvoiceParagonReceiptRequestContextDTO :
    RegisterReceiptRequestContextDTO<RegisterInvoiceParagonReceiptRequestDTO, InvoiceParagonReceiptDTO>
{
}
