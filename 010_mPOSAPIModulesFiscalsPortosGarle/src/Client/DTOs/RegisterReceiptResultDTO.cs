/*
 * Reads the service's result for a receipt registration and converts it into a core
 * RegisterReceiptResult. Request, response and error each become null when absent, and the success
 * flag is passed through as it is.
 */
using Newtonsoft.Json;

namespace mPOS.API.Modules.Fiscals.PortosGarlelia.Client.DTOs
{
    [JsonObject(MemberSerialization.OptIn)]
    internal sealed class RegisterReceiptResultDTO : RegisterResultDTO
    {
        public RegisterReceiptResultDTO()
        { }

        [JsonProperty("request", Required = Required.Always)]
        public new RegisterReceiptResultRequestDTO Request { get => (RegisterReceiptResultRequestDTO)base.Request; set => base.Request = value; }
        [JsonProperty("response", Required = Required.AllowNull)]
        public new RegisterReceiptResultResponseDTO Response { get => (RegisterReceiptResultResponseDTO)base.Response; set => base.Response = value; }


        public WellaLio.Core.Data.RegisterReceiptResult ToModel()
        {
            var request = this.Request?.ToModel();
            var response = this.Response?.ToModel();
            var error = this.Error?.ToModel();

            return new WellaLio.Core.Data.RegisterReceiptResult(request, response, error, this.IsSuccessful);
        }
    }
}
