/*
 * Turns a withdraw receipt request DTO into a RegisterWithdrawReceiptRequest, calling its
 * validator before the receipt data is converted.
 */
using Newtonsoft.Json;
using WellaLio.Validation;

namespace WellaLio.API.DTOs
{
    [JsonObject(MemberSerialization.OptIn)]
    public sealed class RegisterWithdrawReceiptRequestDTO : RegisterReceiptRequestDTO<WithdrawReceiptDTO>
    {
        public RegisterWithdrawReceiptRequest ToRequest()
        {
            Validator.EnsureValidity<RegisterWithdrawReceiptRequestDTOValidator, RegisterWithdrawReceiptRequestDTO>(this);
            // The null-conditional call means a null Data becomes a null data argument instead of
            // throwing here.
            var data = Data?.ToReceipt();
            return new RegisterWithdrawReceiptRequest((ID)ExternalId, data);
        }
    }
}
