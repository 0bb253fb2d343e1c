/*
 * Validates a cash register's location, which may be GPS coordinates, a physical address or some
 * other location, and defines a typed DTO for each kind. The non-generic validator checks the
 * register code with ORPCode.IsValid. It then sends Location to the validator that matches its
 * runtime type. Each typed DTO hides the base Location behind a property of one concrete type.
 * Each of these DTOs pairs with a validator derived from the generic base, which checks the code
 * against a 16- or 17-digit pattern before its own Location rule.
 */
using FluentValidation;
using Newtonsoft.Json;
using WellaLio.Core.Data;
using WellaLio.Core.Data.Validation;

namespace WellaLio.API.DTOs
{
	public sealed class CashRegisterLocationDTOValidator
		: FluentValidator<CashRegisterLocationDTO>
	{
		public static CashRegisterLocationDTOValidator Instance { get; } = new CashRegisterLocationDTOValidator();

		public CashRegisterLocationDTOValidator()
		{
			// NotNull with StopOnFirstFailure keeps ORPCode.IsValid from ever receiving a null
			// code.
			RuleFor(m => m.CashRegisterCode).Cascade(CascadeMode.StopOnFirstFailure).NotNull()
				.Must(ORPCode.IsValid);
			
			// The as-cast yields null for other location types, and the When guard runs this
			// validator only on a matching runtime type. So at most one of the three location
			// rules applies, and none applies to a null Location.
			RuleFor(m => m.Location as GeoCoordinatesDTO).SetValidator(GeoCoordinatesDTOValidator.Instance)
				.When(m => m.Location is GeoCoordinatesDTO, ApplyConditionTo.AllValidators);
			
			RuleFor(m => m.Location as PhysicalAddressDTO).SetValidator(PhysicalAddressDTOValidator.Instance)
				.When(m => m.Location is PhysicalAddressDTO, ApplyConditionTo.AllValidators);
			
			RuleFor(m => m.Location as OtherLocationDTO).SetValidator(OtherLocationDTOValidator.Instance)
				.When(m => m.Location is OtherLocationDTO, ApplyConditionTo.AllValidators);
		}
	}

	public abstract class CashRegisterLocationDTOValidator<T>
		: FluentValidator<T>
		where T : CashRegisterLocationDTO
	{
		public CashRegisterLocationDTOValidator()
		{
			RuleFor(m => m.CashRegisterCode).Cascade(CascadeMode.StopOnFirstFailure).NotNull()
				.Matches("^[0-9]{16,17}$");
		}
	}

	[JsonObject(MemberSerialization.OptIn)]
	public sealed class CashRegisterGpsLocationDTO : CashRegisterLocationDTO
	{
		[JsonProperty(Required = Required.Always)]
		public new GeoCoordinatesDTO Location
		{
			// Reads the base value with a direct cast. A base Location of another type would make
			// this getter throw InvalidCastException, although this setter stores only
			// GeoCoordinatesDTO.
			get => (GeoCoordinatesDTO)base.Location;
			set => base.Location = value;
		}
	}

	public sealed class CashRegisterGpsLocationDTOValidator
		: CashRegisterLocationDTOValidator<CashRegisterGpsLocationDTO>
	{
		internal static CashRegisterGpsLocationDTOValidator Instance { get; } = new CashRegisterGpsLocationDTOValidator();

		public CashRegisterGpsLocationDTOValidator()
		{
			RuleFor(m => m.Location).SetValidator(GeoCoordinatesDTOValidator.Instance);
		}
	}
	
	[JsonObject(MemberSerialization.OptIn)]
	public sealed class CashRegisterPhysicalAddressLocationDTO : CashRegisterLocationDTO
	{
		[JsonProperty(Required = Required.Always)]
		public new PhysicalAddressDTO Location
		{
			get => (PhysicalAddressDTO)base.Location;
			set => base.Location = value;
		}
	}

	public sealed class CashRegisterPhysicalAddressLocationDTOValidator
		: CashRegisterLocationDTOValidator<CashRegisterPhysicalAddressLocationDTO>
	{
		internal static CashRegisterPhysicalAddressLocationDTOValidator Instance { get; } = new CashRegisterPhysicalAddressLocationDTOValidator();

		public CashRegisterPhysicalAddressLocationDTOValidator()
		{
			// NotNull comes first with StopOnFirstFailure, so the address validator only ever
			// receives an actual value.
			RuleFor(m => m.Location).Cascade(CascadeMode.StopOnFirstFailure).NotNull()
			                        .SetValidator(PhysicalAddressDTOValidator.Instance);
		}
	}

	[JsonObject(MemberSerialization.OptIn)]
	public sealed class CashRegisterOtherLocationDTO : CashRegisterLocationDTO
	{
		[JsonProperty(Required = Required.Always)]
		public new OtherLocationDTO Location
		{
			get => (OtherLocationDTO)base.Location;
			set => base.Location = value;
		}
	}
	
	public sealed class CashRegisterOtherLocationDTOValidator
		: CashRegisterLocationDTOValidator<CashRegisterOtherLocationDTO>
	{
		internal static CashRegisterOtherLocationDTOValidator Instance { get; } = new CashRegisterOtherLocationDTOValidator();

		public CashRegisterOtherLocationDTOValidator()
		{
			// As with the address variant, a missing Location fails NotNull before the child
			// validator is reached.
			RuleFor(m => m.Location).Cascade(CascadeMode.StopOnFirstFailure).NotNull()
			                        .SetValidator(OtherLocationDTOValidator.Instance);
		}
	}
}
