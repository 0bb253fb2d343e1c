/*
 * Defines the base location registration request and its validator. The request exposes Data as a
 * CashRegisterLocationDTO over the inherited Data. ToModel validates the whole request, converts
 * Data and pairs it with ExternalId in a RegisterLocationRequest.
 */
using FluentValidation;
using Newtonsoft.Json;
using WellaLio.Validation;

namespace WellaLio.API.DTOs
{
    [JsonObject(MemberSerialization = MemberSerialization.OptIn)]
    public class RegisterLocationRequestDTO : RegisterRequestDTO
    {
        [JsonProperty(Required = Required.Always)]
        public new CashRegisterLocationDTO Data
        {
            get => (CashRegisterLocationDTO)base.Data;

            set => base.Data = value;
        }

        internal RegisterLocationRequest ToModel()
        {
            // Validation comes first because the next line dereferences Data without a null check.
            Validator.EnsureValidity<RegisterLocationRequestDTOValidator, RegisterLocationRequestDTO>(this);

            var location = Data.ToModel();

            return new RegisterLocationRequest(
                externalId: ExternalId,
                location: location
            );
        }
    }

    public sealed class RegisterLocationRequestDTOValidator : FluentValidator<RegisterLocationRequestDTO>
    {
        public static RegisterLocationRequestDTOValidator Instance { get; } = new RegisterLocationRequestDTOValidator();

        public RegisterLocationRequestDTOValidator()
        {
            // The When clause skips this rule for a null ExternalId, so NotNull can never fail
            // here; only a present value is checked by ID.IsValid.
            RuleFor(m => m.ExternalId)
                .Cascade(CascadeMode.Stop)
                .NotNull()
                .Must(ID.IsValid)
                .When(m => m.ExternalId is not null);

            RuleFor(m => m.Data)
               .NotNull()
               .SetValidator(CashRegisterLocationDTOValidator.Instance);
        }
    }
}
