namespace CyroRex.Expose.Net.Tunneling;

/// <summary>
/// Communicates the reason for server to client closure.
/// </summary>
public enum TunnelEndpointServerConnectionClosingReason:int
{
  /// <summary>
  /// Explicit integer values are part of the protocol, so existing numbers must not change.
  /// </summary>
  Error   = 0,
  Timeout = 1,
}
