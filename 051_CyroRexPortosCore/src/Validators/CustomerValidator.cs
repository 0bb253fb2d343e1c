/*
 * Validates a Customer by checking credit, credit rate and discount rate. It then hands the main
 * address, the delivery address and the company to their own validators.
 */
namespace CyroRex.Portos.Core.Validators
{
    using FluentValidation;
    using Models;
    using Resources;

    /// <inheritdoc/>
    public sealed class CustomerValidator : BaseFluentValidator<Customer>
    {
        #region Constructor(s)

        /// <inheritdoc cref="CustomerValidator"/>
        public CustomerValidator()
        {
            // Credit must be set before the shared price rule is applied to it.
            RuleFor(c => c.Credit).NotNull().PositiveOrZeroPrice();
            RuleFor(c => c.CreditRate)
                .GreaterThanOrEqualTo(decimal.Zero)
                .WithMessage(ValidationMessages.PositiveOrZeroNumber);
            RuleFor(c => c.DiscountRate).DiscountRate();
            RuleFor(c => c.Address).SetValidator(new CustomerAddressValidator());
            // Uses a separate instance of the same address rules as the main address.
            RuleFor(c => c.DeliveryAddress)
                .SetValidator(new CustomerAddressValidator());
            RuleFor(c => c.Company).SetValidator(new CustomerCompanyValidator());
        }

        #endregion
    }
}
