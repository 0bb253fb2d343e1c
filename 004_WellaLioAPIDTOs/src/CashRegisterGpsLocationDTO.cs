/*
 * Narrows the inherited Location to GeoCoordinatesDTO, so JSON binds coordinates while the base
 * property holds the same object.
 */
using Newtonsoft.Json;

namespace WellaLio.API.DTOs
{
	[JsonObject(MemberSerialization.OptIn)]
	public sealed class CashRegisterGpsLocationDTO : CashRegisterLocationDTO
	{
		[JsonProperty(Required = Required.Always)]
		public new GeoCoordinatesDTO Location
		{
			// The cast throws InvalidCastException if a different LocationDTO subtype was stored
			// through the base property.
			get => (GeoCoordinatesDTO)base.Location;
			set => base.Location = value;
		}
	}
}
