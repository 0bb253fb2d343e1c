/*
 * Checks a Customer: the card id, credit, address and contact must not be null, and the name must
 * be non-empty. Credit must also be positive money and the credit rate must not be negative. The
 * discount rate goes through the shared discount-rate check. Address and contact are also checked
 * by their own nested validators.
 */
using FluentValidation;
using CyroRex.mPOS.Core.Models;
using CyroRex.mPOS.Core.Resources;

namespace CyroRex.mPOS.Core.Validators
{
    /// <summary>
    /// Validates a <see cref="Customer"/>.
    /// </summary>
    public sealed class CustomerValidator : BaseFluentValidator<Customer>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="CustomerValidator" /> class.
        /// </summary>
        public CustomerValidator()
            : base()
        {
            RuleFor(c => c.CardId).SetValidator(new NotNullPropertyValidator());

            // Both validators run on Credit, so a null credit is reported by the not-null check.
            RuleFor(c => c.Credit).SetValidator(new NotNullPropertyValidator())
                                  .SetValidator(new PositiveMoneyPropertyValidator());

            // Zero passes, so a rate of 0 is valid while a rate of -0.5 fails.
            RuleFor(c => c.CreditRate).GreaterThanOrEqualTo(decimal.Zero)
                                      .WithMessage(ValidationMessages.PositiveNumber);

            RuleFor(c => c.Name).NotEmpty().WithMessage(ValidationMessages.NotEmpty);

            RuleFor(m => m.DiscountRate).SetValidator(new DiscountRatePropertyValidator());

            // The nested validator adds its own failures for the address, after the not-null check
            // on the same property.
            RuleFor(c => c.Address).SetValidator(new NotNullPropertyValidator())
                                   .SetValidator(new AddressValidator());

            RuleFor(c => c.Contact).SetValidator(new NotNullPropertyValidator())
                                   .SetValidator(new ContactValidator());
        }
    }
}
