/*
 * Abstract base for location DTOs, each converted into a Location model.
 */
namespace WellaLio.API.DTOs;

public abstract class LocationDTO
{
    public abstract Location ToLocation();
}
