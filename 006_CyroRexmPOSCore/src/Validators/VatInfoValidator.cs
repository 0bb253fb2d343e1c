/*
 * Accepts a VAT info record only when Rate is a percentage from 0 to 100 inclusive. For example,
 * 100 passes and 101 fails.
 */
using FluentValidation;
using CyroRex.Common.Extensions;
using CyroRex.mPOS.Core.Models;
using CyroRex.mPOS.Core.Resources;

namespace CyroRex.mPOS.Core.Validators
{
    public sealed class VatInfoValidator : BaseFluentValidator<VatInfo>
    {
        public VatInfoValidator()
        {
            this.RuleFor(vc => vc.Rate)
                .InclusiveBetween((byte)0, (byte)100)
                .WithMessage(ValidationMessages.InclusiveRangeFormat.FormatWith(
                    (object)(byte)0, (object)(byte)100
                    ));
        }
    }
}
