/*
 * Validates GPS cash register locations: the generic base checks the register code, and this
 * constructor adds geo-coordinate rules for Location.
 */
using FluentValidation;

namespace WellaLio.API.DTOs;

public sealed class CashRegisterGpsLocationDTOValidator : CashRegisterLocationDTOValidator<CashRegisterGpsLocationDTO>
{
    internal static CashRegisterGpsLocationDTOValidator Instance { get; } = new();

    public CashRegisterGpsLocationDTOValidator()
    {
        RuleFor(m => m.Location)
            .SetValidator(GeoCoordinatesDTOValidator.Instance);
    }
}
