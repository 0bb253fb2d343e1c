using FluentValidation;
using FluentValidation.Validators;
using CyroRex.mPOS.Core.Models;
using CyroRex.mPOS.Core.Resources;

namespace CyroRex.mPOS.Core.Validators
{
    /// <summary>
    /// Validates a <see cref="CompanyContact"/>.
    /// </summary>
    public sealed class CompanyContactValidator : BaseFluentValidator<CompanyContact>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="CompanyContactValidator" /> class.
        /// </summary>
        public CompanyContactValidator()
            : base()
        {
            // Same optional-email rule as for a personal contact. Null or empty skips the check.
            RuleFor(c => c.Email).EmailAddress(EmailValidationMode.AspNetCoreCompatible)
                                 .When(c => !string.IsNullOrEmpty(c.Email))
                                 .WithMessage(ValidationMessages.Email);
        }
    }
}
