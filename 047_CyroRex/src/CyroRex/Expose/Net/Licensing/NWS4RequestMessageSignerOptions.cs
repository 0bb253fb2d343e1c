/*
 * Holds the key pair that the NWS4 request signer uses.
 */
namespace CyroRex.Expose.Net.Licensing;

public sealed class NWS4RequestMessageSignerOptions
{
    public ApiCredentials Credentials { get; set; } = new();
}
