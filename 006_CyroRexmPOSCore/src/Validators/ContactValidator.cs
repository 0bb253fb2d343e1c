using FluentValidation;
using FluentValidation.Validators;
using CyroRex.mPOS.Core.Models;
using CyroRex.mPOS.Core.Resources;

namespace CyroRex.mPOS.Core.Validators
{
    /// <summary>
    /// Validates a <see cref="Contact"/>.
    /// </summary>
    public sealed class ContactValidator : BaseFluentValidator<Contact>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ContactValidator" /> class.
        /// </summary>
        public ContactValidator()
            : base()
        {
            // An email is optional. Null or an empty string skips the format check, and any other
            // value must be a valid address.
            RuleFor(c => c.Email).EmailAddress(EmailValidationMode.AspNetCoreCompatible)
                                 .When(c => !string.IsNullOrEmpty(c.Email))
                                 .WithMessage(ValidationMessages.Email);
        }
    }
}
