/*
 * Kinds of location: GPS, address or other.
 */
namespace WellaLio.Core.Data
{
    public enum LocationType
    {
        GPS = 0,

        Address = 1,

        Other = 2
    }
}
