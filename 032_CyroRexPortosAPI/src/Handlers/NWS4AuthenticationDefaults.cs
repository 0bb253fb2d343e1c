/*
 * Holds the fixed NWS4 authentication scheme name, NWS4-HMAC-SHA256.
 */
namespace CyroRex.Portos.API.Handlers
{
    public static class NWS4AuthenticationDefaults
    {
        public static readonly string AuthenticationScheme = "NWS4-HMAC-SHA256";
    }
}
