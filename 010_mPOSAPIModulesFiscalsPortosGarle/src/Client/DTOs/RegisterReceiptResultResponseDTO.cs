/*
 * Receipt-specific response part of a registration result. It combines the inherited process date
 * with the returned receipt id data, and a null Data converts to null instead of throwing.
 */
using Newtonsoft.Json;

namespace mPOS.API.Modules.Fiscals.PortosGarlelia.Client.DTOs
{
    [JsonObject(MemberSerialization.OptIn)]
    internal sealed class RegisterReceiptResultResponseDTO : RegisterResultResponseDTO
    {
        public RegisterReceiptResultResponseDTO()
        { }


        [JsonProperty("data", Required = Required.Always)]
        public ReceiptRegistrationResultReceiptDataDTO Data { get; set; }
        public WellaLio.RegisterReceiptResultResponse ToModel()
        {
            var data = this.Data?.ToModel();
            return new WellaLio.RegisterReceiptResultResponse(this.ProcessDate, data);
        }
    }
}
