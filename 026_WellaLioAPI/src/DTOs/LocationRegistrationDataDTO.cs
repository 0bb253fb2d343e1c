/*
 * Maps a location registration request to a serializable DTO and back. On the way in, its Location
 * becomes the DTO subclass that matches the location's type.
 */
namespace WellaLio.API.DTOs;

[JsonObject(MemberSerialization.OptIn)]
public sealed class LocationRegistrationDataDTO : RegistrationDataDTO
{
	public LocationRegistrationDataDTO()
	{
	}

	public LocationRegistrationDataDTO(LocationRegistrationRequestLocation request)
		: base(request)
	{
		if (request is null)
		{
			throw new ArgumentNullException(nameof(request));
		}

		this.CreateDate = request.CreateDate;
		this.DIC = request.DIC;
		this.CashRegisterCode = request.CashRegisterCode;
		this.Location = FromLocation(request.Location);
	}

	/// <summary>
	/// Adresa umiestnenia pokladničného zariadenia
	/// </summary>
	[JsonProperty(Required = Required.Always)]
	public LocationDTO? Location { get; set; }

	/// <summary>
	/// A null location throws ArgumentNullException before the switch, and any Type other than GPS,
	/// Address or Other throws ArgumentOutOfRangeException.
	/// </summary>
	private static LocationDTO FromLocation(Location location)
	{
		if (location is null)
		{
			throw new ArgumentNullException(nameof(location));
		}

		return location.Type switch
		{
			LocationType.GPS => new GeoCoordinatesDTO(location.GetGeoCoordinates()),
			LocationType.Address => new PhysicalAddressDTO(location.GetPhysicalAddress()),
			LocationType.Other => new OtherLocationDTO(location.GetOther()),
			_ => throw new ArgumentOutOfRangeException(nameof(location))
		};
	}

	public LocationRegistrationRequestLocation ToLocationRegistrationRequestLocation()
	{
		// Location must be set before this call; the null-forgiving operator only silences the
		// compiler, so a null Location throws NullReferenceException here.
		Location location = this.Location!.ToLocation();

		return new LocationRegistrationRequestLocation(
			this.CreateDate,
			this.DIC,
			this.CashRegisterCode,
			location);
	}
}
