/*
 * Holds the response part of a receipt registration result, wrapping the model's result receipt
 * data in its own DTO.
 */
using System;
using Newtonsoft.Json;

namespace WellaLio.API.DTOs
{
    [JsonObject(MemberSerialization.OptIn)]
    public sealed class RegisterReceiptResultResponseDTO : RegisterResultResponseDTO
    {
        public RegisterReceiptResultResponseDTO()
        {
        }

        public RegisterReceiptResultResponseDTO(RegisterReceiptResultResponse model)
            : base(model)
        {
            if (model == null)
                throw new ArgumentNullException(nameof(model));

            // The wrapping happens every time, even when model.Data is null.
            Data = new ReceiptRegistrationResultReceiptDataDTO(model.Data);
        }

        /// <summary>
        /// Required.Always makes deserialization reject JSON where Data is missing or null.
        /// </summary>
        [JsonProperty(Required = Required.Always)]
        public ReceiptRegistrationResultReceiptDataDTO Data { get; set; }
    }
}
