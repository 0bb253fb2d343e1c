/*
 * Binds the generic context to the withdraw request and withdraw receipt types, and adds nothing
 * else.
 */
using Newtonsoft.Json;

namespace WellaLio.API.DTOs;

[JsonObject(MemberSerialization = MemberSerialization.OptOut)]
public class RegisterWithdrawReceiptRequestContextDTO : RegisterReceiptRequestContextDTO<RegisterWithdrawReceiptRequestDTO, WithdrawReceiptDTO>
{
}
