/*
 * Rejects an API key create or update context unless Name, UserName and DeviceName are all
 * non-empty. FluentValidation's NotEmpty also fails null and whitespace-only text, and each
 * failure reports the shared NotEmpty message. Instance is one ready-made, reusable validator.
 */
using FluentValidation;
using CyroRex.Portos.API.Core.Models;
using CyroRex.Portos.Core.Resources;
using CyroRex.Portos.Core.Validators;

namespace CyroRex.Portos.API.Core.Validators
{
    internal sealed class ApiKeyCreateUpdateContextValidator : BaseFluentValidator<ApiKeyCreateUpdateContext>
    {
        public static ApiKeyCreateUpdateContextValidator Instance { get; } = new ApiKeyCreateUpdateContextValidator();

        public ApiKeyCreateUpdateContextValidator()
        {
            RuleFor(m => m.Name).NotEmpty().WithMessage(ValidationMessages.NotEmpty);

            RuleFor(m => m.UserName).NotEmpty().WithMessage(ValidationMessages.NotEmpty);

            RuleFor(m => m.DeviceName).NotEmpty().WithMessage(ValidationMessages.NotEmpty);
        }
    }
}
