/*
 * Checks a Contact's email against the ASP.NET Core compatible format; a null or empty email skips
 * the check, so email is optional but must be well formed when given.
 */
namespace CyroRex.Portos.Core.Validators
{
    using FluentValidation;
    using FluentValidation.Validators;
    using Models;
    using Resources;

    public sealed class ContactValidator : BaseFluentValidator<Contact>
    {
        #region Constructor(s)

        public ContactValidator()
        {
            RuleFor(c => c.Email)
                .EmailAddress(EmailValidationMode.AspNetCoreCompatible)
                .When(c => !string.IsNullOrEmpty(c.Email))
                .WithMessage(ValidationMessages.Email);
        }

        #endregion
    }
}
