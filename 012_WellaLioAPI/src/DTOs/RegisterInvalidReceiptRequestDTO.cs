/*
 * Validates an invalid-receipt request DTO and converts it into the core registration request,
 * carrying over its external id and converted receipt data.
 */
using Newtonsoft.Json;
using WellaLio.Core.Data;
using WellaLio.Core.Validation.Helpers;


namespace WellaLio.API.DTOs
{
    [JsonObject(MemberSerialization = MemberSerialization.OptIn)]
    public sealed class RegisterInvalidReceiptRequestDTO : RegisterReceiptRequestDTO<InvalidReceiptDTO>
    {
        internal RegisterInvalidReceiptRequest ToRequest()
        {
            Validator.EnsureValidity<RegisterInvalidReceiptRequestDTOValidator, RegisterInvalidReceiptRequestDTO>(this);

            // The null-conditional call passes null on to the request when Data is missing.
            InvalidReceipt data = Data?.ToReceipt();
            var result = new RegisterInvalidReceiptRequest(
                garleLiaId: (ID)ExternalId,
                data: data
            );

            return result;
        }
    }
}
