using FluentValidation;

using CyroRex.mPOS.Core.Models;
using CyroRex.mPOS.Core.Resources;

namespace CyroRex.mPOS.Core.Validators
{
    /// <summary>Stock transfer interval numbering validator.</summary>
    public sealed class StockTransferIntervalNumberingValidator : BaseFluentValidator<StockTransferNumberingInterval>
    {
        /// <summary>Minimum value for the current number.</summary>
        private const uint MinCurrentNumber = 1;

        /// <summary>Initializes a new instance of the <see cref="StockTransferIntervalNumberingValidator"/> class.</summary>
        public StockTransferIntervalNumberingValidator()
        {
            // Greater than MinCurrentNumber - 1 (0) means numbering starts at 1. A current number
            // of 0 is rejected.
            RuleFor(m => m.CurrentNumber)
                .GreaterThan(MinCurrentNumber - 1).WithMessage(string.Format(ValidationMessages.MinValueFormat, MinCurrentNumber));

            // A null Period is skipped by the child validator, so only a present period has its
            // amount checked.
            RuleFor(m => m.Period)
                .SetValidator(new StockTransferIntervalNumberingPeriodValidator());
        }
    }
}
