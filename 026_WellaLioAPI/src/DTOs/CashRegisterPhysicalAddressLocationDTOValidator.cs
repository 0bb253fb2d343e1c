/*
 * Validates physical-address requests: inherited rules check the 16 or 17 digit register code, and
 * Location must be present before PhysicalAddressDTOValidator runs on it.
 */
using FluentValidation;

namespace WellaLio.API.DTOs;

public sealed class CashRegisterPhysicalAddressLocationDTOValidator : CashRegisterLocationDTOValidator<CashRegisterPhysicalAddressLocationDTO>
{
    internal static CashRegisterPhysicalAddressLocationDTOValidator Instance { get; } = new();

    public CashRegisterPhysicalAddressLocationDTOValidator()
    {
        RuleFor(m => m.Location)
            .Cascade(CascadeMode.Stop)
            .NotNull()
            .SetValidator(PhysicalAddressDTOValidator.Instance);
    }
}
