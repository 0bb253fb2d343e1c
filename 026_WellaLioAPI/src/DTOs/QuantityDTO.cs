/*
 * Carries a quantity amount with an optional unit through JSON, converting to and from the domain
 * Quantity, and the validator reuses the domain's own checks for amount and unit.
 */
using FluentValidation;
using Newtonsoft.Json;
using WellaLio.Validation;

namespace WellaLio.API.DTOs;

[JsonObject(MemberSerialization.OptIn)]
public sealed class QuantityDTO
{
    public QuantityDTO()
    {
    }

    public QuantityDTO(Quantity quantity)
        : this()
    {
        Amount = quantity.Amount;
        Unit = quantity.Unit;
    }

    /// <summary>
    /// Required.Always makes Json.NET reject a payload that leaves out Amount, while Unit may be
    /// absent.
    /// </summary>
    [JsonProperty(Required = Required.Always)]
    public decimal Amount { get; set; }

    [JsonProperty(Required = Required.Default)]
    public string? Unit { get; set; }

    public Quantity ToQuantity()
    {
        // A null unit goes to the amount-only Quantity constructor, so null is never passed as a
        // unit.
        if (Unit is null)
        {
            return new Quantity(Amount);
        }

        return new Quantity(Amount, Unit);
    }
}

public sealed class QuantityDTOValidator : FluentValidator<QuantityDTO>
{
    public static QuantityDTOValidator Instance { get; } = new();

    public QuantityDTOValidator()
    {
        RuleFor(m => m.Amount)
            .Cascade(CascadeMode.Stop)
            .NotNull()
            .Must(Quantity.IsAmountValid);

        RuleFor(m => m.Unit)
            .Cascade(CascadeMode.Stop)
            .Must(Quantity.IsUnitValid)
            .When(m => m.Unit is not null);
    }
}
