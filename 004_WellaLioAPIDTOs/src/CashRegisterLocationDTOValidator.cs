/*
 * Two validators share the code rule but check it differently. The concrete one tests the code
 * with ORPCode.IsValid and picks a location validator by the runtime type of Location. The generic
 * base, used by the typed location DTOs, only checks that the code is 16 or 17 digits.
 */
using FluentValidation;
using WellaLio.API.Validators;
using WellaLio.Validation;

namespace WellaLio.API.DTOs
{
	public sealed class CashRegisterLocationDTOValidator : FluentValidator<CashRegisterLocationDTO>
	{
		public CashRegisterLocationDTOValidator()
		{
			// Stop cascade means a null code reports only the not-null error and ORPCode.IsValid
			// never receives null.
			this.RuleFor(m => m.CashRegisterCode)
				.Cascade(CascadeMode.Stop)
					.NotNull()
					.Must(ORPCode.IsValid);

			// The "as" cast plus When runs each child validator only for its own runtime type; a
			// null Location or any other subtype gets no location check here.
			this
				.RuleFor(m => m.Location as GeoCoordinatesDTO)
					.SetValidator(GeoCoordinatesDTOValidator.Instance)
				.When(m => m.Location is GeoCoordinatesDTO);

			this
				.RuleFor(m => m.Location as PhysicalAddressDTO)
					.SetValidator(PhysicalAddressDTOValidator.Instance)
				.When(m => m.Location is PhysicalAddressDTO);

			this
				.RuleFor(m => m.Location as OtherLocationDTO)
					.SetValidator(OtherLocationDTOValidator.Instance)
				.When(m => m.Location is OtherLocationDTO);
		}

		public static CashRegisterLocationDTOValidator Instance { get; } = new CashRegisterLocationDTOValidator();
	}

	/// <summary>
	/// Subclasses add their Location rules on top of this regex rule, e.g. "1234567890123456" (16
	/// digits) passes while 15 digits or any letter fails.
	/// </summary>
	public abstract class CashRegisterLocationDTOValidator<T> : FluentValidator<T> where T : CashRegisterLocationDTO
	{
		protected CashRegisterLocationDTOValidator()
		{
			this.RuleFor(m => m.CashRegisterCode)
				.Cascade(CascadeMode.Stop)
					.NotNull()
					.Matches(@"^[0-9]{16,17}$");
		}
	}
}
