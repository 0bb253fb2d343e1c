/*
 * Checks one VAT income line: the total and VAT amounts must be valid money, the rate must be a
 * percentage and the category must be positive.
 */
using FluentValidation;
using CyroRex.Common.Extensions;
using CyroRex.mPOS.Core.Models;
using CyroRex.mPOS.Core.Resources;

namespace CyroRex.mPOS.Core.Validators
{
    public sealed class VatIncomeValidator
        : BaseFluentValidator<VatIncome>
    {
        public VatIncomeValidator()
        {
            this.RuleFor(m => m.TotalAmount)
                .SetValidator(new MoneyPropertyValidator());

            // The When clause covers both SetValidator calls in this chain, so VATAmount is
            // neither required nor checked while TotalAmount is null.
            this.RuleFor(m => m.VATAmount)
                .SetValidator(new NotNullPropertyValidator())
                .SetValidator(new MoneyPropertyValidator())
                .When(m => m.TotalAmount != null);

            this.RuleFor(m => m.VATRate)
                .InclusiveBetween((byte)0, (byte)100)
                .WithMessage(ValidationMessages.InclusiveRangeFormat.FormatWith(
                    (object)(byte)0, (object)(byte)100
                    ));

            // For a byte, greater than 0 is the same as at least 1, which is why the message is
            // formatted with 1.
            this.RuleFor(vc => vc.VATCategory)
                .GreaterThan((byte)0)
                .WithMessage(ValidationMessages.MinValueFormat.FormatWith(1));
        }
    }
}
