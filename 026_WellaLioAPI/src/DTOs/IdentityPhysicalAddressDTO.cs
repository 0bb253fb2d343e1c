/*
 * Carries a physical address in JSON and converts it to and from the IdentityPhysicalAddress
 * model, with an optional nested delivery address converted the same way. The paired validator
 * requires country, municipality and street name to be 1–255 characters, and applies the same
 * length limit to building number and property registration number only when they are present.
 */
using Newtonsoft.Json;
using FluentValidation;
using WellaLio.Validation;

namespace WellaLio.API.DTOs;

[JsonObject(MemberSerialization = MemberSerialization.OptIn)]
public sealed class IdentityPhysicalAddressDTO
{
	public IdentityPhysicalAddressDTO()
	{
	}

	public IdentityPhysicalAddressDTO(IdentityPhysicalAddress address)
		: this()
	{
		// A null model is rejected here, before any property is read.
		if (address == null) throw new ArgumentNullException("address");

		Country = address.Country;
		StreetName = address.StreetName;
		Municipality = address.Municipality;
		BuildingNumber = address.BuildingNumber;
		PropertyRegistrationNumber = address.PropertyRegistrationNumber;
		// A missing delivery address stays null instead of becoming an empty DTO.
		DeliveryAddress = address.DeliveryAddress != null ? new IdentityDeliveryAddressDTO(address.DeliveryAddress) : null;
	}

	[JsonProperty(Required = Required.Always)]
	public string Country
	{
		get;
		set;
	}

	[JsonProperty(Required = Required.Always)]
	public string StreetName
	{
		get;
		set;
	}

	[JsonProperty]
	public string Municipality
	{
		get;
		set;
	}

	[JsonProperty]
	public string BuildingNumber
	{
		get;
		set;
	}

	[JsonProperty]
	public string PropertyRegistrationNumber
	{
		get;
		set;
	}

	[JsonProperty]
	public IdentityDeliveryAddressDTO DeliveryAddress
	{
		get;
		set;
	}

	public IdentityPhysicalAddress ToIdentityPhysicalAddress()
	{
		IdentityDeliveryAddress deliveryAddress = DeliveryAddress?.ToIdentityDeliveryAddress();
		// The model constructor takes Municipality before StreetName, which differs from the
		// property order, so keep this argument order when editing.
		return new IdentityPhysicalAddress(Country, Municipality, StreetName, BuildingNumber, PropertyRegistrationNumber, deliveryAddress);
	}
}

public sealed class IdentityPhysicalAddressDTOValidator : FluentValidator<IdentityPhysicalAddressDTO>
{
	internal static IdentityPhysicalAddressDTOValidator Instance { get; } = new IdentityPhysicalAddressDTOValidator();

	public IdentityPhysicalAddressDTOValidator()
	{
		// Stop cascade means a null value yields only the NotNull error and not an extra length
		// error.
		RuleFor(m => m.Country)
			.Cascade(CascadeMode.Stop)
			.NotNull()
			.Length(1, 255);

		// Municipality is optional in the JSON contract, but this rule still rejects null.
		RuleFor(m => m.Municipality)
			.Cascade(CascadeMode.Stop)
			.NotNull()
			.Length(1, 255);

		RuleFor(m => m.StreetName)
			.Cascade(CascadeMode.Stop)
			.NotNull()
			.Length(1, 255);

		// Null is allowed, but a supplied empty string fails the 1-character minimum.
		When(m => m.BuildingNumber != null, () =>
		{
			RuleFor(static m => m.BuildingNumber!)
				.Cascade(CascadeMode.Stop)
				.Length(1, 255);
		});

		When(m => m.PropertyRegistrationNumber != null, () =>
		{
			RuleFor(static m => m.PropertyRegistrationNumber!)
				.Cascade(CascadeMode.Stop)
				.Length(1, 255);
		});

		When(m => m.DeliveryAddress != null, () =>
		{
			RuleFor(m => m.DeliveryAddress)
				.SetValidator(IdentityDeliveryAddressDTOValidator.Instance);
		});
	}
}
