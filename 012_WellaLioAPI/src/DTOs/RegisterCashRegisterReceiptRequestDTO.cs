/*
 * Validates a cash-register request DTO and converts it into the core registration request,
 * carrying over its external id and converted receipt data.
 */
using Newtonsoft.Json;
using WellaLio.Core.Data;
using WellaLio.Core.Validation.Helpers;


namespace WellaLio.API.DTOs
{
    [JsonObject(MemberSerialization = MemberSerialization.OptIn)]
    public sealed class RegisterCashRegisterReceiptRequestDTO : RegisterReceiptRequestDTO<CashRegisterReceiptDTO>
    {
        internal RegisterCashRegisterReceiptRequest ToRequest()
        {
            // Validation runs before any conversion or cast below.
            Validator.EnsureValidity<RegisterCashRegisterReceiptRequestDTOValidator, RegisterCashRegisterReceiptRequestDTO>(this);

            // The null-conditional call passes null on to the request when Data is missing.
            CashRegisterReceipt data = Data?.ToReceipt();
            var result = new RegisterCashRegisterReceiptRequest(
                garleLiaId: (ID)ExternalId,
                data: data
            );

            return result;
        }
    }
}
