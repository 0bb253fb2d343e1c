/*
 * Receipt request context specialised to withdraw requests whose data is a WithdrawReceiptDTO; it
 * adds no members of its own.
 */
using Newtonsoft.Json;

namespace WellaLio.API.DTOs
{
    [JsonObject(MemberSerialization.OptIn)]
    public class RegisterWithdrawReceiptRequestContextDTO : RegisterReceiptRequestContextDTO<RegisterWithdrawReceiptRequestDTO, WithdrawReceiptDTO>
    {
    }
}
