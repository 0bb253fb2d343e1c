/*
 * Validates a cash-register location given as a physical address, requiring a Location and
 * checking it with the shared PhysicalAddressDTOValidator.
 */
using FluentValidation;

namespace WellaLio.API.DTOs
{
	public sealed class CashRegisterPhysicalAddressLocationDTOValidator : CashRegisterLocationDTOValidator<CashRegisterPhysicalAddressLocationDTO>
	{
		public CashRegisterPhysicalAddressLocationDTOValidator()
		{
			// Stop cascade keeps a null address from reaching the child validator, so only the
			// not-null error is reported.
			this.RuleFor(m => m.Location)
				.Cascade(CascadeMode.Stop)
					.NotNull()
					.SetValidator(PhysicalAddressDTOValidator.Instance);
		}

		internal static CashRegisterPhysicalAddressLocationDTOValidator Instance { get; } = new CashRegisterPhysicalAddressLocationDTOValidator();
	}
}
