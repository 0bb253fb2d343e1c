/*
 * Validates an organization unit DTO with FluentValidation: the cash register type and code are
 * always checked, while the unit name and physical address are checked only when present, reusing
 * the shared address validator instance.
 */
using FluentValidation;
using WellaLio.Validation;

namespace WellaLio.API.DTOs;

public sealed class IdentityOrganizationUnitDTOValidator : FluentValidator<IdentityOrganizationUnitDTO>
{
	/// <summary>
	/// A shared instance so that other validators can nest this one without building a new rule set
	/// each time.
	/// </summary>
	internal static IdentityOrganizationUnitDTOValidator Instance { get; } = new IdentityOrganizationUnitDTOValidator();

	public IdentityOrganizationUnitDTOValidator()
	{
		RuleFor(m => m.CashRegisterType).IsInEnum();
		RuleFor(m => m.CashRegisterCode).Must(ORPCode.IsValid);
		// A null name is accepted; only a supplied name must pass
		// IdentityOrganizationUnitName.IsValid.
		When(m => m.OrganizationUnitName != null, () =>
		{
			RuleFor(static m => m.OrganizationUnitName)
				.Must(IdentityOrganizationUnitName.IsValid);
		});
		// A null address skips all address rules; a supplied one is checked by the nested physical
		// address validator.
		When(m => m.PhysicalAddress != null, () =>
		{
			RuleFor(m => m.PhysicalAddress)
				.SetValidator(IdentityPhysicalAddressDTOValidator.Instance);
		});
	}
}
