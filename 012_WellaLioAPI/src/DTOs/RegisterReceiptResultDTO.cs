/*
 * Copies a core registration result into serializable objects. The outer result wraps a request
 * part and an optional response part, and each part is built by its own constructor from the
 * matching model piece. The parameterless constructors leave every property unset. Each model
 * constructor rejects a null model and then maps its part of the model.
 */
using System;
using Newtonsoft.Json;
using JsonSubTypes;
using WellaLio.Core.Data;

namespace WellaLio.API.DTOs
{
    [JsonObject(MemberSerialization.OptIn)]
    public sealed class RegisterReceiptResultDTO : RegisterResultDTO
    {
        public RegisterReceiptResultDTO()
        {
        }

        public RegisterReceiptResultDTO(RegisterReceiptResult model) : base(model)
        {
            if (model == null) throw new ArgumentNullException(nameof(model));
            // Either part stays null when the model lacks it. Response is marked AllowNull, so it
            // may be null in JSON, while Request is marked Always and requires a value.
            if (model.Request != null) Request = new RegisterReceiptResultRequestDTO(model.Request);
            if (model.Response != null) Response = new RegisterReceiptResultResponseDTO(model.Response);
        }

        [JsonProperty(Required = Required.Always)]
        public new RegisterReceiptResultRequestDTO Request
        {
            get => (RegisterReceiptResultRequestDTO)base.Request;
            set => base.Request = value;
        }

        [JsonProperty(Required = Required.AllowNull)]
        public new RegisterReceiptResultResponseDTO Response
        {
            get => (RegisterReceiptResultResponseDTO)base.Response;
            set => base.Response = value;
        }
    }

    [JsonObject(MemberSerialization.OptIn)]
    public sealed class RegisterReceiptResultRequestDTO : RegisterResultRequestDTO
    {
        public RegisterReceiptResultRequestDTO()
        {
        }

        public RegisterReceiptResultRequestDTO(RegisterReceiptResultRequest model) : base(model)
        {
            if (model == null) throw new ArgumentNullException(nameof(model));
            // model.Data is wrapped without a check, so ReceiptRegistrationDataDTO's constructor
            // decides what happens when it is null.
            Data = new ReceiptRegistrationDataDTO(model.Data);
        }

        [JsonProperty(Required = Required.Always)]
        public ReceiptRegistrationDataDTO Data { get; set; }
    }

    [JsonObject(MemberSerialization.OptIn)]
    public sealed class RegisterReceiptResultResponseDTO : RegisterResultResponseDTO
    {
        public RegisterReceiptResultResponseDTO()
        {
        }

        public RegisterReceiptResultResponseDTO(RegisterReceiptResultResponse model) : base(model)
        {
            if (model == null) throw new ArgumentNullException(nameof(model));
            // The response's receipt data is also wrapped without any null check on model.Data.
            Data = new ReceiptRegistrationResultReceiptDataDTO(model.Data);
        }

        [JsonProperty(Required = Required.Always)]
        public ReceiptRegistrationResultReceiptDataDTO Data { get; set; }
    }
}
