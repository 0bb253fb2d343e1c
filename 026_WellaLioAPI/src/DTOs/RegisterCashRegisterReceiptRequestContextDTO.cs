/*
 * Closes the generic request-context base over the cash-register request and receipt DTO types,
 * adding no members of its own.
 */
using Newtonsoft.Json;

namespace WellaLio.API.DTOs;

[JsonObject(MemberSerialization.OptIn)]
public sealed class RegisterCashRegisterReceiptRequestContextDTO :
    RegisterReceiptRequestContextDTO<RegisterCashRegisterReceiptRequestDTO, CashRegisterReceiptDTO>
{
}
