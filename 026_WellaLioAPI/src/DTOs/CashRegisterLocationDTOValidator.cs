/*
 * Validates a location request whose concrete location type is only known at run time. The
 * register code is checked with ORPCode.IsValid, then the When branch matching the location's
 * runtime type applies that type's validator.
 */
using FluentValidation;
using WellaLio.Validation;

namespace WellaLio.API.DTOs;

public sealed class CashRegisterLocationDTOValidator : FluentValidator<CashRegisterLocationDTO>
{
    public static CashRegisterLocationDTOValidator Instance { get; } = new();

    public CashRegisterLocationDTOValidator()
    {
        // Cascade Stop means a null code fails NotNull only and never reaches IsValid.
        RuleFor(m => m.CashRegisterCode)
            .Cascade(CascadeMode.Stop)
            .NotNull()
            .Must(ORPCode.IsValid);

        // A null Location, or one of any type other than these three, matches no branch, so no
        // location rules run for it.
        When(
            m => m.Location is GeoCoordinatesDTO,
            () =>
            {
                RuleFor(m => m.Location as GeoCoordinatesDTO)
                    .SetValidator(GeoCoordinatesDTOValidator.Instance);
            });

        When(
            m => m.Location is PhysicalAddressDTO,
            () =>
            {
                RuleFor(m => m.Location as PhysicalAddressDTO)
                    .SetValidator(PhysicalAddressDTOValidator.Instance);
            });

        When(
            m => m.Location is OtherLocationDTO,
            () =>
            {
                RuleFor(m => m.Location as OtherLocationDTO)
                    .SetValidator(OtherLocationDTOValidator.Instance);
            });
    }
}
