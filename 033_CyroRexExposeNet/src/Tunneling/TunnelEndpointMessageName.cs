/*
 * Holds the short string names of tunnel endpoint messages as compile-time constants.
 */
namespace CyroRex.Expose.Net.Tunneling;

public static class TunnelEndpointMessageName
{
    public const string BeginProxy = "bp";
    public const string BeginProxy2 = "bp2";
    public const string CancelProxy = "cp";
    public const string ConnectionClosing = "cc";
}
