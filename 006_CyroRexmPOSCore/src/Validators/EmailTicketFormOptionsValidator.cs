using FluentValidation;
using FluentValidation.Validators;
using CyroRex.mPOS.Core.Models;
using CyroRex.mPOS.Core.Resources;

namespace CyroRex.mPOS.Core.Validators
{
    /// <summary>
    /// Defines a validator capable of validating <see cref="EmailTicketFormOptions"/> objects.
    /// </summary>
    public sealed class EmailTicketFormOptionsValidator : BaseFluentValidator<EmailTicketFormOptions>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="EmailTicketFormOptionsValidator"/> class.
        /// </summary>
        public EmailTicketFormOptionsValidator()
        {
            // The address must be non-empty and also match the ASP.NET Core compatible check; both
            // failures share the single Email message.
            DefaultValidatorOptions.WithMessage<EmailTicketFormOptions, string>(
                RuleFor(m => m.To).NotEmpty().EmailAddress(EmailValidationMode.AspNetCoreCompatible),
                ValidationMessages.Email
            );
        }
    }
}
