/*
 * Checks a Currency: the label must pass the currency-label check, the sign may have at most one
 * character, the description must be non-empty, and the exchange rate must be positive. A domestic
 * currency also needs an exchange rate of exactly one.
 */
using FluentValidation;
using CyroRex.mPOS.Core.Models;
using CyroRex.mPOS.Core.Resources;
using CyroRex.Common.Extensions;

namespace CyroRex.mPOS.Core.Validators
{
    /// <summary>
    /// Validates a <see cref="Currency"/>.
    /// </summary>
    public sealed class CurrencyValidator : BaseFluentValidator<Currency>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="CurrencyValidator" /> class.
        /// </summary>
        public CurrencyValidator()
            : base()
        {
            RuleFor(c => c.Label).SetValidator(new CurrencyLabelPropertyValidator());

            // An empty sign or a single character passes. A two-character sign fails.
            RuleFor(c => c.Sign).Length(0, 1)
                                .WithMessage(ValidationMessages.LengthFormat.FormatWith(0, 1));

            RuleFor(c => c.ExchangeRate).GreaterThan(decimal.Zero)
                                        .WithMessage(ValidationMessages.PositiveNonZeroNumber);

            // This rule adds to the one above. A domestic rate of 1.5 passes the positive check
            // but fails here, and a domestic rate of 0 fails both rules and reports two failures.
            RuleFor(c => c.ExchangeRate).Equal(decimal.One)
                                        .When(c => c.IsDomestic)
                                        .WithMessage(ValidationMessages.ExactValueFormat.FormatWith(decimal.One));

            RuleFor(c => c.Description).NotEmpty().WithMessage(ValidationMessages.NotEmpty);
        }
    }
}
