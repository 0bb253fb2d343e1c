using FluentValidation;
using WellaLio.Validation;

namespace WellaLio.API.DTOs;

/// <summary>
/// Declares FluentValidation rules for an organization unit DTO. The cash register type must be a
/// defined enum value, the code must pass ORPCode.IsValid, and the optional name and physical
/// address are checked only when present.
/// </summary>
public sealed class IdentityOrganizationUnitDTOValidator : FluentValidator<IdentityOrganizationUnitDTO>
{
    /// <summary>
    /// A single shared instance lets other validators reuse these rules without building new ones.
    /// </summary>
    internal static IdentityOrganizationUnitDTOValidator Instance { get; } = new();

    public IdentityOrganizationUnitDTOValidator()
    {
        RuleFor(m => m.CashRegisterType)
            .IsInEnum();

        RuleFor(m => m.CashRegisterCode)
            .Must(ORPCode.IsValid);

        RuleFor(m => m.OrganizationUnitName)
            .Must(IdentityOrganizationUnitName.IsValid)
            .When(m => m.OrganizationUnitName is not null);

        // The nested address is checked by the shared address validator, so the address rules live
        // in one place.
        RuleFor(m => m.PhysicalAddress)
            .SetValidator(IdentityPhysicalAddressDTOValidator.Instance)
            .When(m => m.PhysicalAddress is not null);
    }
}
