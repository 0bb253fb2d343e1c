/*
 * Closes the generic receipt request context over the paragon request and receipt DTOs, adding no
 * members.
 */
using Newtonsoft.Json;


namespace WellaLio.API.DTOs
{
    [JsonObject(MemberSerialization = MemberSerialization.OptIn)]
    public class RegisterParagonReceiptRequestContextDTO : RegisterReceiptRequestContextDTO<RegisterParagonReceiptRequestDTO, ParagonReceiptDTO>
    {
    }
}
