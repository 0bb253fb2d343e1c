/*
 * Copies decimal longitude and latitude out of GeoCoordinates and back, passing longitude first on
 * rebuild.
 */
using WellaLio.Core.Data;
#nullable enable


namespace WellaLio.Storage.DTOs;

internal sealed class GeoCoordinatesDTO
{
    public GeoCoordinatesDTO()
    {
    }
    /// <summary>
    /// LocationDTO calls this for GPS locations, with the location value cast to GeoCoordinates.
    /// </summary>
    public GeoCoordinatesDTO(GeoCoordinates model)
    {
        Longitude = model.Longitude;
        Latitude = model.Latitude;
    }

    public decimal Longitude { get; set; }
    public decimal Latitude { get; set; }

    public GeoCoordinates ToGeoCoordinates()
    {
        return (new GeoCoordinates(Longitude, Latitude));
    }
}
