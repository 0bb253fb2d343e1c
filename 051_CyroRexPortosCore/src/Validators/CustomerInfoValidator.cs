/*
 * Ties a customer's credit rate to anonymity: a named customer needs a rate of zero or more, while
 * an anonymous one may have no rate other than zero.
 */
namespace CyroRex.Portos.Core.Validators
{
    using FluentValidation;
    using Models;
    using Resources;

    public sealed class CustomerInfoValidator : BaseFluentValidator<CustomerInfo>
    {
        #region Constructor(s)

        public CustomerInfoValidator()
        {
            RuleFor(c => c.CreditRate)
                .GreaterThanOrEqualTo(decimal.Zero)
                .When(c => !c.IsAnonymous)
                .WithMessage(ValidationMessages.PositiveOrZeroNumber);
            RuleFor(c => c.CreditRate)
                .Must(BeNullOrZero)
                .When(c => c.IsAnonymous)
                .WithMessage(ValidationMessages.MustBeNullOrZero);
        }

        #endregion

        #region Private method(s)

        /// <summary>
        /// Null passes, and so does any zero such as 0.00, because decimal equality ignores scale;
        /// 2.5 fails.
        /// </summary>
        private static bool BeNullOrZero(decimal? value) =>
            !(value.HasValue && value.Value != default);

        #endregion
    }
}
