/*
 * Receipt-specific request part of a registration result. It adds the receipt data to the id,
 * external id, date and sending count from RegisterResultRequestDTO, and ToModel passes all five
 * to the core request.
 */
using Newtonsoft.Json;

namespace mPOS.API.Modules.Fiscals.PortosGarlelia.Client.DTOs
{
    [JsonObject(MemberSerialization.OptIn)]
    internal sealed class RegisterReceiptResultRequestDTO : RegisterResultRequestDTO
    {
        public RegisterReceiptResultRequestDTO()
        { }


        [JsonProperty("data", Required = Required.Always)]
        public ReceiptRegistrationDataDTO Data { get; set; }

        internal WellaLio.RegisterReceiptResultRequest ToModel()
        {
            var data = this.Data?.ToModel();

            return new WellaLio.RegisterReceiptResultRequest(
                this.Id, this.ExternalId, this.Date, this.SendingCount, data);
        }
    }
}
