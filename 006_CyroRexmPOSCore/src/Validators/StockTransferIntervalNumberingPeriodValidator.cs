using FluentValidation;

using CyroRex.mPOS.Core.Models;
using CyroRex.mPOS.Core.Resources;

namespace CyroRex.mPOS.Core.Validators
{
    /// <summary>Stock transfer interval numbering period validator.</summary>
    public sealed class StockTransferIntervalNumberingPeriodValidator : BaseFluentValidator<StockTransferNumberingIntervalPeriod>
    {
        /// <summary>Minimum value for the period amount.</summary>
        private const uint MinAmount = 1;

        /// <summary>Initializes a new instance of the <see cref="StockTransferIntervalNumberingPeriodValidator"/> class.</summary>
        public StockTransferIntervalNumberingPeriodValidator()
        {
            // Amount is unsigned, so greater than 0 means at least 1. The constant subtraction is
            // checked at compile time, so MinAmount = 0 would not compile.
            RuleFor(m => m.Amount)
                .GreaterThan(MinAmount - 1).WithMessage(string.Format(ValidationMessages.MinValueFormat, MinAmount));
        }
    }
}
