/*
 * Its constructor adds no rules, so it checks only what BaseFluentValidator itself defines.
 */
using CyroRex.Portos.API.Core.DTOs;
using CyroRex.Portos.Core.Validators;

namespace CyroRex.Portos.API.Core.Validators
{
    public sealed class ProductLicenseRequestDtoValidator : BaseFluentValidator<ProductLicenseRequestDto>
    {
        public ProductLicenseRequestDtoValidator ()
        {
        }
    }
}
