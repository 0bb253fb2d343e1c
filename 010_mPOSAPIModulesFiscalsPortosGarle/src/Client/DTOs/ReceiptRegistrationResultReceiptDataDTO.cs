/*
 * Reads the identifier the service returns for a registered receipt and wraps it in the core
 * result data. The id key is required, so a response without it fails deserialization.
 */
namespace mPOS.API.Modules.Fiscals.PortosGarlelia.Client.DTOs
{
    [Newtonsoft.Json.JsonObject(Newtonsoft.Json.MemberSerialization.OptIn)]
    internal sealed class ReceiptRegistrationResultReceiptDataDTO
    {
        public ReceiptRegistrationResultReceiptDataDTO()
        { }


        [Newtonsoft.Json.JsonProperty("id", Required = Newtonsoft.Json.Required.Always)]
        public string Id { get; set; }


        public WellaLio.ReceiptRegistrationResultReceiptData ToModel()
        {
            return new WellaLio.ReceiptRegistrationResultReceiptData(this.Id);
        }
    }
}
