/*
 * Applies the same inclusive range checks on category and rate as VatDtoValidator, but to
 * VatInfoDto and with no optional category-equality rule.
 */
using FluentValidation;
using CyroRex.Common.Extensions;
using CyroRex.Portos.Core.Models;
using CyroRex.Portos.Core.Resources;
using CyroRex.Portos.Core.Validators;

namespace CyroRex.Portos.Core.DTOs.Validators
{
    public sealed class VatInfoDtoValidator : BaseFluentValidator<VatInfoDto>
    {
        /// <summary>
        /// Shared instance; the constructor takes no arguments, so every instance builds identical
        /// rules.
        /// </summary>
        public static readonly VatInfoDtoValidator Instance =
            new VatInfoDtoValidator();

        public VatInfoDtoValidator()
        {
            // Out-of-range values fail with the InclusiveRangeFormat message, filled in with the
            // bound values when the validator is built.
            RuleFor(vc => vc.Category)
                .InclusiveBetween(VatCategory.MinValue, VatCategory.MaxValue)
                    .WithMessage(ValidationMessages.InclusiveRangeFormat
                                    .FormatWith(VatCategory.MinValue, VatCategory.MaxValue));

            RuleFor(vc => vc.Rate)
                .InclusiveBetween(VatRate.MinValue, VatRate.MaxValue)
                    .WithMessage(ValidationMessages.InclusiveRangeFormat
                                    .FormatWith(VatRate.MinValue, VatRate.MaxValue));
        }
    }
}
