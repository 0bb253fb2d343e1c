using FluentValidation;
using WellaLio.Resources;
using WellaLio.Validation;

namespace WellaLio.API.DTOs;

/// <summary>
/// Validátor dát <see cref="GeoCoordinatesDTO"/>.
/// </summary>
public sealed class GeoCoordinatesDTOValidator : FluentValidator<GeoCoordinatesDTO>
{
    /// <summary>
    /// Inštancia validátora.
    /// </summary>
    public static GeoCoordinatesDTOValidator Instance { get; } = new GeoCoordinatesDTOValidator();

    /// <summary>
    /// Vytvára novú inštanciu triedy <see cref="GeoCoordinatesDTOValidator"/>.
    /// </summary>
    public GeoCoordinatesDTOValidator()
    {
        // Each axis has its own range check and its own message, so the client learns which
        // coordinate is wrong.
        RuleFor(m => m.Longitude)
            .Must(GeoCoordinates.IsValidLongitude)
            .WithMessage(ValidationMessages.InvalidLongitudeValue);
        RuleFor(m => m.Latitude)
            .Must(GeoCoordinates.IsValidLatitude)
            .WithMessage(ValidationMessages.InvalidLatitudeValue);
    }
}
