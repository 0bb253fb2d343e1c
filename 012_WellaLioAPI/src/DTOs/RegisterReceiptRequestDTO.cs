/*
 * Receipt request DTOs that narrow the inherited Data to receipt types by casting the base
 * property, so every typed view reads and writes one stored value.
 */
using FluentValidation;
using Newtonsoft.Json;
using WellaLio.Core.Data;

namespace WellaLio.API.DTOs
{
    [JsonObject(MemberSerialization.OptIn)]
    public class RegisterReceiptRequestDTO : RegisterRequestDTO
    {
        [JsonProperty(Required = Required.Always)]
        public new ReceiptBaseDTO Data
        {
            get => (ReceiptBaseDTO)base.Data;
            set => base.Data = value;
        }

        internal RegisterReceiptRequest ToModel()
        {
            // If Data is null, the null-conditional operator skips ToModel, and null goes into the
            // model.
            var data = Data?.ToModel();
            return new RegisterReceiptRequest((ID)ExternalId, data);
        }
    }

    [JsonObject(MemberSerialization.OptIn)]
    public abstract class RegisterReceiptRequestDTO<TReceipt> : RegisterReceiptRequestDTO
        where TReceipt : ReceiptBaseDTO
    {
        [JsonProperty(Required = Required.Always)]
        public new TReceipt Data
        {
            get => (TReceipt)base.Data;
            set => base.Data = value;
        }
    }

    /// <summary>
    /// Adds no rules of its own and only limits the inherited ExternalId rule to receipt requests.
    /// </summary>
    public abstract class RegisterReceiptRequestDTOValidator<T> : RegisterRequestDTOValidator<T>
        where T : RegisterReceiptRequestDTO
    {
    }
}
