using FluentValidation;
using Newtonsoft.Json;
using WellaLio.Resources;

namespace WellaLio.API.DTOs;

/// <summary>
/// GPS súradnice.
/// </summary>
[JsonObject(MemberSerialization.OptIn)]
public sealed class GeoCoordinatesDTO : LocationDTO
{
    /// <summary>
    /// Vytvára novú inštanciu triedy <see cref="GeoCoordinatesDTO"/>.
    /// </summary>
    public GeoCoordinatesDTO()
    {
    }

    /// <summary>
    /// Vytvára novú inštanciu triedy <see cref="GeoCoordinatesDTO"/>.
    /// </summary>
    /// <param name="gps">Model súradníc.</param>
    public GeoCoordinatesDTO(GeoCoordinates gps) : this()
    {
        // No null check on gps, so a null argument fails here with a NullReferenceException rather
        // than ArgumentNullException.
        Longitude = gps.Longitude;
        Latitude = gps.Latitude;
    }

    /// <summary>
    /// Zemepisná dĺžka.
    /// </summary>
    [JsonProperty(Required = Required.Always)]
    public decimal Longitude { get; set; }

    /// <summary>
    /// Zemepisná šírka.
    /// </summary>
    [JsonProperty(Required = Required.Always)]
    public decimal Latitude { get; set; }

    /// <summary>
    /// Konvertuje aktuálnu hodnotu do modelového objektu.
    /// </summary>
    /// <returns>Modelový objekt.</returns>
    public GeoCoordinates ToModel()
    {
        // The constructor takes longitude first and latitude second; swapping the two would
        // silently move the position.
        return new GeoCoordinates(Longitude, Latitude);
    }

    /// <summary>
    /// Konvertuje aktuálnu hodnotu do polohy predajného miesta.
    /// </summary>
    /// <returns>Poloha predajného miesta.</returns>
    public override Location ToLocation()
    {
        // Wraps the coordinates in the Location model, so this DTO can stand in wherever a
        // LocationDTO is expected.
        return new Location(ToModel());
    }
}
