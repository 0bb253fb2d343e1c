/*
 * Generic base validator for request DTOs. It checks ExternalId only when one is supplied.
 */
using FluentValidation;
using WellaLio.Validation;

namespace WellaLio.API.DTOs
{
    public abstract class RegisterRequestDTOValidator<T> : FluentValidator<T>
        where T : RegisterRequestDTO
    {
        protected RegisterRequestDTOValidator()
        {
            // The When guard makes ExternalId optional: null skips the rule, and any other value
            // must pass ID.IsValid.
            When(m => m.ExternalId != null, () =>
            {
                RuleFor(m => m.ExternalId)
                    .Cascade(CascadeMode.Stop)
                    .NotNull()
                    .Must(ID.IsValid);
            });
        }
    }
}
