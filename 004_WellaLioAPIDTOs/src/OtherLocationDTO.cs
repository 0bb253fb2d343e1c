/*
 * Wraps a free-text location description as a JSON DTO and converts it to a
 * CashRegisterOtherLocation, then to a general Location. Its validator requires a non-null value
 * in a valid format.
 */
using FluentValidation;
using WellaLio.Validation;
using Newtonsoft.Json;
using Resources = WellaLio.Resources.ValidationMessages;

namespace WellaLio.API.DTOs;

[JsonObject(MemberSerialization = MemberSerialization.OptIn)]
public sealed class OtherLocationDTO : LocationDTO
{
    public OtherLocationDTO() { }

    public OtherLocationDTO(string value) : this()
    {
        Value = value;
    }

    [JsonProperty(Required = Required.Always)]
    public string Value { get; set; }

    public CashRegisterOtherLocation ToModel()
    {
        return new CashRegisterOtherLocation(Value);
    }

    public override Location ToLocation()
    {
        return new Location(ToModel());
    }
}

internal sealed class OtherLocationDTOValidator : FluentValidator<OtherLocationDTO>
{
    public static OtherLocationDTOValidator Instance { get; } = new();

    public OtherLocationDTOValidator()
    {
        // WithMessage applies only to the Must check, so a null Value reports NotNull's default
        // message.
        RuleFor(m => m.Value).NotNull()
            .Must(CashRegisterOtherLocation.IsValid)
            .WithMessage(Resources.OtherLocationHasInvalidFormat);
    }
}
