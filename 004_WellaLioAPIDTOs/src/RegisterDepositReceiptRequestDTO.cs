/*
 * Turns a withdraw-independent deposit receipt request DTO into a RegisterDepositReceiptRequest,
 * calling its validator before the receipt data is converted.
 */
using Newtonsoft.Json;
using WellaLio.Validation;

namespace WellaLio.API.DTOs
{
    [JsonObject(MemberSerialization.OptIn)]
    public sealed class RegisterDepositReceiptRequestDTO : RegisterReceiptRequestDTO<DepositReceiptDTO>
    {
        public RegisterDepositReceiptRequest ToRequest()
        {
            Validator.EnsureValidity<RegisterDepositReceiptRequestDTOValidator, RegisterDepositReceiptRequestDTO>(this);
            // The null-conditional call means a null Data becomes a null data argument instead of
            // throwing here.
            var data = Data?.ToReceipt();
            return new RegisterDepositReceiptRequest((ID)ExternalId, data);
        }
    }
}
