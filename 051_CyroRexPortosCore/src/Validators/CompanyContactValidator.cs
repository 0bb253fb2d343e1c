/*
 * Checks Email in the ASP.NET Core-compatible mode only when it is non-empty, so a missing email
 * passes; failures report the shared Email message.
 */
using FluentValidation;
using FluentValidation.Validators;
using CyroRex.Portos.Core.Models;
using CyroRex.Portos.Core.Resources;
using CyroRex.Portos.Core.Validators;

namespace CyroRex.Portos.Core.Validators;

public sealed class CompanyContactValidator : BaseFluentValidator<CompanyContact>
{
    public CompanyContactValidator()
    {
        RuleFor(c => c.Email)
            .EmailAddress(EmailValidationMode.AspNetCoreCompatible)
            .When(c => !string.IsNullOrEmpty(c.Email))
            .WithMessage(ValidationMessages.Email);
    }
}
