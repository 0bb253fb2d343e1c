/*
 * Adds no rules in its constructor, so a licence request is checked just by whatever its base
 * validator sets up.
 */
using FluentValidation;
using CyroRex.mPOS.Core.Validators;
using CyroRex.Portos.API.Core.DTOs;

namespace CyroRex.Portos.API.Core.Validators
{
    public sealed class ProductLicenceRequestDtoValidator : BaseFluentValidator<ProductLicenceRequestDto>
    {
        public ProductLicenceRequestDtoValidator() : base()
        {
        }
    }
}
