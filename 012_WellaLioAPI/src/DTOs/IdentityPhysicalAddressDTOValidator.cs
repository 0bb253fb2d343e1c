using FluentValidation;
using WellaLio.Validation;

namespace WellaLio.API.DTOs;

/// <summary>
/// Validates an address DTO. Country, municipality and street must be non-null and between 1 and
/// 255 characters. The building and property registration numbers are length-checked only when
/// given, and a delivery address is checked by its own shared validator.
/// </summary>
public sealed class IdentityPhysicalAddressDTOValidator : FluentValidator<IdentityPhysicalAddressDTO>
{
    internal static IdentityPhysicalAddressDTOValidator Instance { get; } = new();

    public IdentityPhysicalAddressDTOValidator()
    {
        RuleFor(m => m.Country)
            .Cascade(CascadeMode.Stop)
            .NotNull()
            .Length(1, 255);

        RuleFor(m => m.Municipality)
            .Cascade(CascadeMode.Stop)
            .NotNull()
            .Length(1, 255);

        RuleFor(m => m.StreetName)
            .Cascade(CascadeMode.Stop)
            .NotNull()
            .Length(1, 255);

        RuleFor(m => m.BuildingNumber)
            .Cascade(CascadeMode.Stop)
            .Length(1, 255)
            .When(m => m.BuildingNumber is not null);

        RuleFor(m => m.PropertyRegistrationNumber)
            .Cascade(CascadeMode.Stop)
            .Length(1, 255)
            .When(m => m.PropertyRegistrationNumber is not null);

        // The delivery address rules are delegated and run only for a non-null value.
        RuleFor(m => m.DeliveryAddress)
            .SetValidator(IdentityDeliveryAddressDTOValidator.Instance)
            .When(m => m.DeliveryAddress is not null);
    }
}
