/*
 * Two-letter string names for proxy begin, cancel and closing messages.
 */
namespace CyroRex.Expose.Net.Tunneling;

public static class TunnelEndpointMessageName
{
  public const string BeginProxy = "bp";
  public const string CancelProxy = "cp";
  public const string ConnectionClosing  = "cc";
}
