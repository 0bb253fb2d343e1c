/*
 * Wraps a free-form location string as a LocationDTO and converts it to a
 * CashRegisterOtherLocation and then to a Location. The validator requires the string to be
 * present and accepted by CashRegisterOtherLocation.IsValid.
 */
using FluentValidation;
using WellaLio.Resources;
using WellaLio.Validation;

namespace WellaLio.API.DTOs;

[JsonObject(MemberSerialization.OptIn)]
public sealed class OtherLocationDTO : LocationDTO
{
	public OtherLocationDTO()
	{
	}

	public OtherLocationDTO(string value)
		: this()
	{
		this.Value = value;
	}

	[JsonProperty(Required = Required.Always)]
	public string? Value { get; set; }

	public CashRegisterOtherLocation ToCashRegisterOtherLocation()
	{
		return new CashRegisterOtherLocation(this.Value!);
	}

	public override Location ToLocation()
	{
		return new Location(ToCashRegisterOtherLocation());
	}
}

/// <summary>
/// Shared through Instance; a failed format check reports OtherLocationHasInvalidFormat.
/// </summary>
internal sealed class OtherLocationDTOValidator : FluentValidator<OtherLocationDTO>
{
	public OtherLocationDTOValidator()
	{
		RuleFor(m => m.Value)
			.NotNull()
			.Must(CashRegisterOtherLocation.IsValid)
			.WithMessage(ValidationMessages.OtherLocationHasInvalidFormat);
	}

	public static OtherLocationDTOValidator Instance { get; } = new OtherLocationDTOValidator();
}
