/*
 * Applies the same category and rate rules as the VAT income validator. Category must be at least
 * 1, and Rate must lie between 0 and 100 inclusive.
 */
using FluentValidation;
using CyroRex.Common.Extensions;
using CyroRex.mPOS.Core.Models;
using CyroRex.mPOS.Core.Resources;

namespace CyroRex.mPOS.Core.Validators
{
	public sealed class VatValidator : BaseFluentValidator<Vat>
	{
		public VatValidator()
		{
            this.RuleFor(vc => vc.Category)
                .GreaterThan((byte)0)
                .WithMessage(ValidationMessages.MinValueFormat.FormatWith(1));

            this.RuleFor(vc => vc.Rate)
                .InclusiveBetween((byte)0, (byte)100)
                .WithMessage(ValidationMessages.InclusiveRangeFormat.FormatWith(
                    (object)(byte)0, (object)(byte)100
                    ));
        }
	}
}
