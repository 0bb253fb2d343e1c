/*
 * Validates other-location requests: the base checks the register code, and Location must be
 * non-null before OtherLocationDTOValidator runs, with Cascade Stop skipping it on null.
 */
using FluentValidation;

namespace WellaLio.API.DTOs;

public sealed class CashRegisterOtherLocationDTOValidator : CashRegisterLocationDTOValidator<CashRegisterOtherLocationDTO>
{
    internal static CashRegisterOtherLocationDTOValidator Instance { get; } = new();

    public CashRegisterOtherLocationDTOValidator()
    {
        RuleFor(m => m.Location)
            .Cascade(CascadeMode.Stop)
            .NotNull()
            .SetValidator(OtherLocationDTOValidator.Instance);
    }
}
