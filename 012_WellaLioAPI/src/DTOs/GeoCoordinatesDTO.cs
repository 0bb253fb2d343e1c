/*
 * Converts incoming JSON longitude and latitude values into GeoCoordinates and Location models,
 * checking each value with GeoCoordinates' own range predicates. The parameterless constructor
 * hands the shared validator to LocationDTO, and ToModel calls EnsureValidity before building the
 * model, so ToLocation goes through the same check.
 */
using FluentValidation;

using Newtonsoft.Json;

using WellaLio.Core.Data;
using WellaLio.Validation;


namespace WellaLio.API.DTOs
{
   [JsonObject(MemberSerialization.OptIn)]
   public sealed class GeoCoordinatesDTO : LocationDTO
   {
      public GeoCoordinatesDTO()
         : base(GeoCoordinatesDTOValidator.Instance)
      {
      }
      
      /// <summary>
      /// Copies from an existing model by way of this(), so the validator is still attached.
      /// </summary>
      public GeoCoordinatesDTO(GeoCoordinates gps)
         : this()
      {
         Longitude=gps.Longitude;
         Latitude=gps.Latitude;
      }


      /// <summary>
      /// Required.Always makes a missing value a deserialization error instead of letting the
      /// decimal silently default to 0.
      /// </summary>
      [JsonProperty(Required=Required.Always)]
      public decimal Longitude { get; set; }
      
      [JsonProperty(Required=Required.Always)]
      public decimal Latitude { get; set; }

      public GeoCoordinates ToModel()
      {
         EnsureValidity();
         return new GeoCoordinates(Longitude,Latitude);
      }
      public override Location ToLocation()
      {
         GeoCoordinates gps = this.ToModel();
         Location location = new Location(gps);
         return location;
      }
   }

   
   public sealed class GeoCoordinatesDTOValidator : FluentValidator<GeoCoordinatesDTO>
   {
      public static GeoCoordinatesDTOValidator Instance { get; } = new GeoCoordinatesDTOValidator();

      public GeoCoordinatesDTOValidator()
      {
         RuleFor(m => m.Longitude)
            .Must(GeoCoordinates.IsValidLongitude);
         RuleFor(m => m.Latitude)
            .Must(GeoCoordinates.IsValidLatitude);
      }
   }
}
