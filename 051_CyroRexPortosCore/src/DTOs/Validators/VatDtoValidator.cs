/*
 * Checks a VAT entry's category and rate against the VatCategory and VatRate bounds. When a
 * reference entry is passed to the constructor, it also requires the category to match that entry.
 */
using FluentValidation;
using CyroRex.Common.Extensions;
using CyroRex.Portos.Core.Models;
using CyroRex.Portos.Core.Resources;
using CyroRex.Portos.Core.Validators;

namespace CyroRex.Portos.Core.DTOs.Validators
{
    public sealed class VatDtoValidator : BaseFluentValidator<VatDto>
    {
        /// <summary>
        /// Built with no reference entry, so this shared instance applies only the range rules.
        /// </summary>
        public static readonly VatDtoValidator Instance =
            new VatDtoValidator();

        public VatDtoValidator(VatDto? vat = null)
        {
            RuleFor(vc => vc.Category)
                .InclusiveBetween(VatCategory.MinValue, VatCategory.MaxValue)
                    .WithMessage(ValidationMessages.InclusiveRangeFormat
                                    .FormatWith(VatCategory.MinValue, VatCategory.MaxValue));

            RuleFor(vc => vc.Rate)
                .InclusiveBetween(VatRate.MinValue, VatRate.MaxValue)
                    .WithMessage(ValidationMessages.InclusiveRangeFormat
                                    .FormatWith(VatRate.MinValue, VatRate.MaxValue));

            if (vat is not null)
            {
                // The expected category is captured from the reference entry when the validator is
                // built, so each reference value needs its own validator instance.
                RuleFor(vc => vc.Category)
                    .Equal(vat.Category)
                        .WithMessage(ValidationMessages.MustEqualToFormat.FormatWith(vat.Category));
            }
        }
    }
}
