/*
 * Validates other-location requests by requiring Data and then applying
 * CashRegisterOtherLocationDTOValidator to it; the static Instance offers one shared validator.
 */
using FluentValidation;
using Newtonsoft.Json;

namespace WellaLio.API.DTOs
{
    public sealed class RegisterOtherLocationRequestDTOValidator : RegisterLocationRequestDTOValidator<RegisterOtherLocationRequestDTO>
    {
        public static RegisterOtherLocationRequestDTOValidator Instance { get; } = new RegisterOtherLocationRequestDTOValidator();

        public RegisterOtherLocationRequestDTOValidator()
        {
            // The Stop cascade keeps the nested validator from running on a null Data.
            RuleFor(m => m.Data)
               .Cascade(CascadeMode.Stop)
               .NotNull()
               .SetValidator(new CashRegisterOtherLocationDTOValidator());
        }
    }
}
