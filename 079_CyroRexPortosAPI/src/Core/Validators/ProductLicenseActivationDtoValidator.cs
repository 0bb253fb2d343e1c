/*
 * Requires an activation to have a non-empty Code and a non-null License, then validates that
 * License with one static ProductLicenseRequestDtoValidator shared by all instances. These rules
 * set no WithMessage, so failures use FluentValidation's default messages.
 */
using FluentValidation;
using CyroRex.Portos.API.Core.DTOs;
using CyroRex.Portos.Core.Resources;
using CyroRex.Portos.Core.Validators;

namespace CyroRex.Portos.API.Core.Validators
{
    public sealed class ProductLicenseActivationDtoValidator : BaseFluentValidator<ProductLicenseActivationDto>
    {
        private static readonly ProductLicenseRequestDtoValidator licenseValidator = new ProductLicenseRequestDtoValidator();

        public ProductLicenseActivationDtoValidator()
        {
            RuleFor (m => m.Code).NotEmpty ();
            RuleFor (m => m.License).NotNull ().SetValidator (licenseValidator);
        }
    }
}
