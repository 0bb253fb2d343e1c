/*
 * Validates a paragon request DTO and converts it into the core registration request, carrying
 * over its external id and converted receipt data.
 */
using Newtonsoft.Json;
using WellaLio.Core.Data;
using WellaLio.Core.Validation.Helpers;


namespace WellaLio.API.DTOs
{
    [JsonObject(MemberSerialization = MemberSerialization.OptIn)]
    public sealed class RegisterParagonReceiptRequestDTO : RegisterReceiptRequestDTO<ParagonReceiptDTO>
    {
        internal RegisterParagonReceiptRequest ToRequest()
        {
            Validator.EnsureValidity<RegisterParagonReceiptRequestDTOValidator, RegisterParagonReceiptRequestDTO>(this);

            // The null-conditional call passes null on to the request when Data is missing.
            ParagonReceipt data = Data?.ToReceipt();
            var result = new RegisterParagonReceiptRequest(
                garleLiaId: (ID)ExternalId,
                data: data
            );

            return result;
        }
    }
}
