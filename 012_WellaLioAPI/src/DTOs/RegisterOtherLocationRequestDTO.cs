/*
 * Location request whose Data is an other-location DTO, stored in the base Data; reading it throws
 * InvalidCastException if another type was stored there.
 */
using FluentValidation;
using Newtonsoft.Json;

namespace WellaLio.API.DTOs
{
    [JsonObject(MemberSerialization = MemberSerialization.OptIn)]
    public sealed class RegisterOtherLocationRequestDTO : RegisterLocationRequestDTO
    {
        [JsonProperty(Required = Required.Always)]
        public new CashRegisterOtherLocationDTO Data
        {
            get => (CashRegisterOtherLocationDTO)base.Data;

            set => base.Data = value;
        }
    }
}
