/*
 * Requires a non-empty code and a present licence, then checks the licence with the request
 * validator.
 */
using FluentValidation;
using CyroRex.mPOS.Core.Validators;
using CyroRex.Portos.API.Core.DTOs;

namespace CyroRex.Portos.API.Core.Validators
{
    public sealed class ProductLicenceActivationDtoValidator : BaseFluentValidator<ProductLicenceActivationDto>
    {
        public ProductLicenceActivationDtoValidator() : base()
        {
            RuleFor(m => m.Code).NotEmpty();
            RuleFor(m => m.Licence).NotNull().SetValidator(licenceValidator);
        }

        /// <summary>
        /// Static initialisation runs before the first constructor call, so this shared instance is
        /// set when the rule uses it.
        /// </summary>
        private static readonly ProductLicenceRequestDtoValidator licenceValidator = new ProductLicenceRequestDtoValidator();
    }
}
