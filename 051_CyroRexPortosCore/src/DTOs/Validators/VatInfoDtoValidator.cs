using FluentValidation;
using CyroRex.Common.Extensions;
using CyroRex.Portos.Core.Resources;
using CyroRex.Portos.Core.Validators;

namespace CyroRex.Portos.Core.DTOs.Validators
{
    /// <summary>
    /// Applies the same category and rate ranges as VatDtoValidator but with no equality check
    /// against another entry.
    /// </summary>
    public sealed class VatInfoDtoValidator : BaseFluentValidator<VatInfoDto>
    {
        public static readonly VatInfoDtoValidator Instance =
            new VatInfoDtoValidator();

        public VatInfoDtoValidator()
        {
            RuleFor(vc => vc.Category)
                .InclusiveBetween(1, 5)
                    .WithMessage(ValidationMessages.InclusiveRangeFormat
                                    .FormatWith(1, 5));

            RuleFor(vc => vc.Rate)
                .InclusiveBetween(0m, 100m)
                    .WithMessage(ValidationMessages.InclusiveRangeFormat
                                    .FormatWith(0m, 100m));
        }
    }
}
