/*
 * Narrows the location registration request to GPS data and validates it. The hiding Data property
 * reads and writes the base Data, and the validator requires Data before passing it to the GPS
 * location validator.
 */
using FluentValidation;
using Newtonsoft.Json;

namespace WellaLio.API.DTOs
{
    [JsonObject(MemberSerialization = MemberSerialization.OptIn)]
    public sealed class RegisterGpsLocationRequestDTO : RegisterLocationRequestDTO
    {
        [JsonProperty(Required = Required.Always)]
        public new CashRegisterGpsLocationDTO Data
        {
            // The cast throws InvalidCastException if the base Data holds another location type.
            get => (CashRegisterGpsLocationDTO)base.Data;

            set => base.Data = value;
        }
    }

    public sealed class RegisterGpsLocationRequestDTOValidator : RegisterLocationRequestDTOValidator<RegisterGpsLocationRequestDTO>
    {
        public static RegisterGpsLocationRequestDTOValidator Instance { get; } = new RegisterGpsLocationRequestDTOValidator();

        public RegisterGpsLocationRequestDTOValidator()
        {
            RuleFor(m => m.Data)
                .Cascade(CascadeMode.Stop)
                .NotNull()
                .SetValidator(new CashRegisterGpsLocationDTOValidator());
        }
    }
}
