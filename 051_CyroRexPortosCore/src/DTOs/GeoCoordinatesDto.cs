/*
 * Carries a longitude and latitude for transfer, converts them to and from the GeoCoordinates
 * model, and supports copying through IDeepCloneable.
 */
using CyroRex.Data;
using CyroRex.Portos.Core.Models;

namespace CyroRex.Portos.Core.DTOs
{
    public class GeoCoordinatesDto : IDeepCloneable<GeoCoordinatesDto>, IDeepCloneable
    {
        public decimal Longitude { get; set; }

        public decimal Latitude { get; set; }

        public GeoCoordinates ToModel()
        {
            // Longitude is passed before latitude to the model constructor.
            return new GeoCoordinates(Longitude, Latitude);
        }

        public static GeoCoordinatesDto Create(GeoCoordinates coords)
        {
            return new GeoCoordinatesDto
            {
                Longitude = coords.Longitude,
                Latitude = coords.Latitude,
            };
        }

        /// <summary>
        /// GeoCoordinates is a value type, so this overload handles a missing location by returning
        /// null instead of a DTO.
        /// </summary>
        public static GeoCoordinatesDto Create(GeoCoordinates? coords)
        {
            if (!coords.HasValue)
            {
                return null;
            }
            return Create(coords.Value);
        }

        public GeoCoordinatesDto DeepClone()
        {
            return new GeoCoordinatesDto
            {
                Latitude = Latitude,
                Longitude = Longitude,
            };
        }

        /// <summary>
        /// The non-generic interface forwards to the typed DeepClone.
        /// </summary>
        object IDeepCloneable.DeepClone()
        {
            return DeepClone();
        }
    }
}
