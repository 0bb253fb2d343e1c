/*
 * Validates a Currency: the label goes through the shared label rule, the sign may hold at most
 * one character, and the description must not be empty. The exchange rate must be positive, and
 * exactly 1 for the domestic currency.
 */
namespace CyroRex.Portos.Core.Validators
{
    using Common.Extensions;
    using FluentValidation;
    using Models;
    using Resources;

    public sealed class CurrencyValidator : BaseFluentValidator<Currency>
    {
        #region Constructor(s)

        public CurrencyValidator()
        {
            RuleFor(c => c.Label)
                .SetValidator(new CurrencyLabelPropertyValidator<Currency>());
            RuleFor(c => c.Sign)
                .Length(0, 1)
                .When(c => c.Sign is not null)
                .WithMessage(ValidationMessages.LengthFormat.FormatWith(
                    0,
                    1));
            RuleFor(c => c.ExchangeRate)
                .GreaterThan(decimal.Zero)
                .WithMessage(ValidationMessages.PositiveNonZeroNumber);
            // Both exchange-rate rules run independently. A domestic currency with rate 0 reports
            // two errors, while a rate of 1.5 fails only this one.
            RuleFor(c => c.ExchangeRate)
                .Equal(decimal.One)
                .When(c => c.IsDomestic)
                .WithMessage(ValidationMessages.ExactValueFormat.FormatWith(decimal.One));
            RuleFor(c => c.Description)
                .NotEmpty()
                .WithMessage(ValidationMessages.NotEmpty);
        }

        #endregion
    }
}
