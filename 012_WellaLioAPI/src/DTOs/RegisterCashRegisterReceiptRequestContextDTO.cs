/*
 * Closes the generic receipt request context over the cash-register request and receipt DTOs,
 * adding no members.
 */
using Newtonsoft.Json;


namespace WellaLio.API.DTOs
{
    [JsonObject(MemberSerialization = MemberSerialization.OptIn)]
    public sealed class RegisterCashRegisterReceiptRequestContextDTO : RegisterReceiptRequestContextDTO<RegisterCashRegisterReceiptRequestDTO, CashRegisterReceiptDTO>
    {
    }
}
