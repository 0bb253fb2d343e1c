/*
 * Builds the result DTO for a receipt registration from a RegisterReceiptResult by wrapping its
 * request and response in receipt-specific DTOs. The parameterless constructor leaves both unset
 * so the DTO can be deserialized.
 */
using System;
using Newtonsoft.Json;

namespace WellaLio.API.DTOs
{
    [JsonObject(MemberSerialization.OptIn)]
    public sealed class RegisterReceiptResultDTO : RegisterResultDTO
    {
        public RegisterReceiptResultDTO()
        {
        }

        public RegisterReceiptResultDTO(RegisterReceiptResult model)
            : base(model)
        {
            // base(model) runs before this check, so the base constructor receives the model
            // first.
            if (model == null)
                throw new ArgumentNullException(nameof(model));
            // A null Request or Response on the model is not wrapped, so that property stays
            // unassigned here.
            if (model.Request != null)
                Request = new RegisterReceiptResultRequestDTO(model.Request);
            if (model.Response != null)
                Response = new RegisterReceiptResultResponseDTO(model.Response);
        }

        [JsonProperty(Required = Required.Always)]
        public new RegisterReceiptResultRequestDTO Request { get => (RegisterReceiptResultRequestDTO)base.Request; set => base.Request = value; }
        
        /// <summary>
        /// AllowNull means the response key must be present in the JSON but may be null, whereas
        /// Request must be present and non-null.
        /// </summary>
        [JsonProperty(Required = Required.AllowNull)]
        public new RegisterReceiptResultResponseDTO Response { get => (RegisterReceiptResultResponseDTO)base.Response; set => base.Response = value; }
    }
}
