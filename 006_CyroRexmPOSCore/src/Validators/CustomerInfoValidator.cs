using FluentValidation;
using CyroRex.mPOS.Core.Models;
using CyroRex.mPOS.Core.Resources;

namespace CyroRex.mPOS.Core.Validators
{
    /// <summary>
    /// Validates a <see cref="CustomerInfo"/>.
    /// </summary>
    public sealed class CustomerInfoValidator : BaseFluentValidator<CustomerInfo>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="CustomerInfoValidator"/> class.
        /// </summary>
        public CustomerInfoValidator() : base()
        {
            // NotEmpty rejects null, empty and whitespace-only names.
            RuleFor(m => m.Name).NotEmpty().WithMessage(ValidationMessages.NotEmpty);
        }
    }
}
