/*
 * Base for location DTOs; each subclass converts itself back to a Location.
 */
namespace WellaLio.API.DTOs;

public abstract class LocationDTO
{
	public abstract Location ToLocation();
}
