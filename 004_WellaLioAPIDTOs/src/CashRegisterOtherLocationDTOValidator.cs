/*
 * Validates a cash-register location of the "other" kind, requiring a Location and checking it
 * with the shared OtherLocationDTOValidator.
 */
using FluentValidation;

namespace WellaLio.API.DTOs
{
	public sealed class CashRegisterOtherLocationDTOValidator : CashRegisterLocationDTOValidator<CashRegisterOtherLocationDTO>
	{
		public CashRegisterOtherLocationDTOValidator()
		{
			// With Stop cascade a null Location yields only the not-null error and the child
			// validator is skipped.
			this.RuleFor(m => m.Location)
				.Cascade(CascadeMode.Stop)
					.NotNull()
					.SetValidator(OtherLocationDTOValidator.Instance);
		}

		internal static CashRegisterOtherLocationDTOValidator Instance { get; } = new CashRegisterOtherLocationDTOValidator();
	}
}
