/*
 * Requires a stored API key to have non-empty Name, ClientId, ClientSecret, UserName and
 * DeviceName. Null, empty or whitespace-only text fails with the shared NotEmpty message. Unlike
 * the create/update context check, it also requires the client id and secret.
 */
using FluentValidation;
using CyroRex.Portos.API.Core.Models;
using CyroRex.Portos.Core.Resources;
using CyroRex.Portos.Core.Validators;

namespace CyroRex.Portos.API.Core.Validators
{
    internal sealed class ApiKeyValidator : BaseFluentValidator<ApiKey>
    {
        public static ApiKeyValidator Instance { get; } = new ApiKeyValidator();

        public ApiKeyValidator()
        {
            RuleFor(m => m.Name).NotEmpty().WithMessage(ValidationMessages.NotEmpty);

            RuleFor(m => m.ClientId).NotEmpty().WithMessage(ValidationMessages.NotEmpty);

            RuleFor(m => m.ClientSecret).NotEmpty().WithMessage(ValidationMessages.NotEmpty);

            RuleFor(m => m.UserName).NotEmpty().WithMessage(ValidationMessages.NotEmpty);

            RuleFor(m => m.DeviceName).NotEmpty().WithMessage(ValidationMessages.NotEmpty);
        }
    }
}
