/*
 * Holds the NWS2 scheme name, read once from NWS2SignerBase.GetSchemeName at type initialization.
 */
using CyroRex.mPOS.API.Infrastructure.Authentication.NWS2;

namespace CyroRex.Portos.API.Handlers
{
    public static class NWS2AuthenticationDefaults
    {
        public static readonly string AuthenticationScheme = NWS2SignerBase.GetSchemeName();
    }
}
