/*
 * Holds the request part of a receipt registration result, copying the model's registration data
 * into a ReceiptRegistrationDataDTO.
 */
using System;
using Newtonsoft.Json;

namespace WellaLio.API.DTOs
{
    [JsonObject(MemberSerialization.OptIn)]
    public sealed class RegisterReceiptResultRequestDTO : RegisterResultRequestDTO
    {
        public RegisterReceiptResultRequestDTO()
        {
        }

        public RegisterReceiptResultRequestDTO(RegisterReceiptResultRequest model)
            : base(model)
        {
            if (model == null)
                throw new ArgumentNullException(nameof(model));

            // Data is wrapped every time, so model.Data is passed to the DTO constructor even when
            // it is null.
            Data = new ReceiptRegistrationDataDTO(model.Data);
        }

        [JsonProperty(Required = Required.Always)]
        public ReceiptRegistrationDataDTO Data { get; set; }
    }
}
