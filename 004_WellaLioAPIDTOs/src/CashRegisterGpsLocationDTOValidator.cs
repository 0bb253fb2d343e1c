/*
 * Validates a GPS cash-register location by adding coordinate checks to the code-format rule from
 * the generic base validator.
 */
using FluentValidation;

namespace WellaLio.API.DTOs
{
	public sealed class CashRegisterGpsLocationDTOValidator : CashRegisterLocationDTOValidator<CashRegisterGpsLocationDTO>
	{
		public CashRegisterGpsLocationDTOValidator()
		{
			this.RuleFor(m => m.Location)
				.SetValidator(GeoCoordinatesDTOValidator.Instance);
		}

		/// <summary>
		/// A single shared instance, built once when the type is initialised.
		/// </summary>
		internal static CashRegisterGpsLocationDTOValidator Instance { get; } = new CashRegisterGpsLocationDTOValidator();
	}
}
