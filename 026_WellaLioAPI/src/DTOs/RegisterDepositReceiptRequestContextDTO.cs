/*
 * Binds the deposit request and receipt DTO types to the generic request-context base, with no
 * members of its own.
 */
using Newtonsoft.Json;

namespace WellaLio.API.DTOs;

[JsonObject(MemberSerialization.OptIn)]
public class RegisterDepositReceiptRequestContextDTO : RegisterReceiptRequestContextDTO<RegisterDepositReceiptRequestDTO, DepositReceiptDTO>
{
}
