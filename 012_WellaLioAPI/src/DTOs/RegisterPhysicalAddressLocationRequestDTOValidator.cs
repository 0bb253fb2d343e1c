/*
 * Pairs the physical-address location request with its validator. The request hides Data with a
 * CashRegisterPhysicalAddressLocationDTO view that reads and writes the base Data and casts on
 * read. The validator requires Data and, only when it is non-null, runs
 * CashRegisterPhysicalAddressLocationDTOValidator on it.
 */
using FluentValidation;
using Newtonsoft.Json;

namespace WellaLio.API.DTOs
{
    [JsonObject(MemberSerialization = MemberSerialization.OptIn)]
    public sealed class RegisterPhysicalAddressLocationRequestDTO : RegisterLocationRequestDTO
    {
        [JsonProperty(Required = Required.Always)]
        public new CashRegisterPhysicalAddressLocationDTO Data
        {
            // Throws InvalidCastException when the base Data holds another location type.
            get => (CashRegisterPhysicalAddressLocationDTO)base.Data;

            set => base.Data = value;
        }
    }

    public sealed class RegisterPhysicalAddressLocationRequestDTOValidator : RegisterLocationRequestDTOValidator<RegisterPhysicalAddressLocationRequestDTO>
    {
        public static RegisterPhysicalAddressLocationRequestDTOValidator Instance { get; } = new RegisterPhysicalAddressLocationRequestDTOValidator();

        public RegisterPhysicalAddressLocationRequestDTOValidator()
        {
            RuleFor(m => m.Data)
               .Cascade(CascadeMode.Stop)
               .NotNull()
               .SetValidator(new CashRegisterPhysicalAddressLocationDTOValidator());
        }
    }
}
