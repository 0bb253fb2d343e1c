/*
 * Represents a postal address as a LocationDTO, copied from PhysicalAddress and converted back to
 * it. Its validator checks each field with PhysicalAddress's own format checks. Street name and
 * municipality are mandatory; building number, postal code and property registration number are
 * checked only when supplied.
 */
using FluentValidation;
using WellaLio.Resources;
using WellaLio.Validation;

namespace WellaLio.API.DTOs;

[JsonObject(MemberSerialization.OptIn)]
public sealed class PhysicalAddressDTO : LocationDTO
{
	public PhysicalAddressDTO()
	{
	}

	public PhysicalAddressDTO(PhysicalAddress address)
		: this()
	{
		if (address is null)
		{
			throw new ArgumentNullException(nameof(address));
		}

		this.StreetName = address.StreetName;
		this.Municipality = address.Municipality;
		this.BuildingNumber = address.BuildingNumber;
		this.PostalCode = address.PostalCode;
		this.PropertyRegistrationNumber = address.PropertyRegistrationNumber;
	}

	/// <summary>
	/// Názov ulice umiestnenia, na ktorej je zariadenie umiestnené
	/// </summary>
	[JsonProperty(Required = Required.Always)]
	public string? StreetName { get; set; }

	/// <summary>
	/// Názov obce, v ktorej sa zariadenie nachádza
	/// </summary>
	[JsonProperty(Required = Required.Always)]
	public string? Municipality { get; set; }

	/// <summary>
	/// Popisné/súpisné číslo[a] objektu (domu)
	/// </summary>
	[JsonProperty]
	public string? BuildingNumber { get; set; }

	/// <summary>
	/// Poštové smerovacie číslo príslušnej destinácie
	/// </summary>
	[JsonProperty]
	public string? PostalCode { get; set; }

	/// <summary>
	/// 14-ciferné identifikačné číslo parcely
	/// </summary>
	[JsonProperty]
	public long? PropertyRegistrationNumber { get; set; }

	/// <summary>
	/// StreetName and Municipality are passed with the null-forgiving operator, so they must
	/// already be set, for example by passing PhysicalAddressDTOValidator.
	/// </summary>
	public PhysicalAddress ToPhysicalAddress()
	{
		return new PhysicalAddress(
			this.StreetName!,
			this.Municipality!,
			this.BuildingNumber,
			this.PostalCode,
			this.PropertyRegistrationNumber);
	}

	public override Location ToLocation()
	{
		return new Location(ToPhysicalAddress());
	}
}

public sealed class PhysicalAddressDTOValidator : FluentValidator<PhysicalAddressDTO>
{
	public PhysicalAddressDTOValidator()
	{
		// Cascade Stop skips the format check once NotEmpty fails, so the check never gets a null
		// or empty street name; Municipality below works the same way.
		RuleFor(m => m.StreetName)
			.Cascade(CascadeMode.Stop)
			.NotEmpty()
			.Must(m => PhysicalAddress.IsStreetNameValid(m!))
			.WithMessage(ValidationMessages.InvalidFormat);

		RuleFor(m => m.Municipality)
			.Cascade(CascadeMode.Stop)
			.NotEmpty()
			.Must(m => PhysicalAddress.IsMunicipalityValid(m!))
			.WithMessage(ValidationMessages.InvalidFormat);

		// Null is accepted because the rule runs only for a non-null value, but an empty string is
		// rejected by NotEmpty.
		RuleFor(m => m.BuildingNumber)
			.NotEmpty()
			.Must(m => PhysicalAddress.IsBuildingNumberValid(m!))
			.WithMessage(ValidationMessages.InvalidFormat)
			.When(m => m.BuildingNumber != null);

		// Unlike BuildingNumber, an empty postal code is skipped rather than rejected.
		RuleFor(m => m.PostalCode)
			.Cascade(CascadeMode.Stop)
			.Must(m => PhysicalAddress.IsPostalCodeValid(m!))
			.WithMessage(ValidationMessages.InvalidFormat)
			.When(m => !string.IsNullOrEmpty(m.PostalCode));

		// No custom message is set, so a failure uses FluentValidation's default message for Must.
		RuleFor(m => m.PropertyRegistrationNumber)
			.Cascade(CascadeMode.Stop)
			.Must(m => PhysicalAddress.IsPropertyRegistrationNumberValid(m!))
			.When(m => m.PropertyRegistrationNumber.HasValue);
	}

	public static PhysicalAddressDTOValidator Instance { get; } = new PhysicalAddressDTOValidator();
}
