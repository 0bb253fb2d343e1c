namespace CyroRex.NWS4;

/// <summary>
/// A computed NWS4 signature with what the Authorization header carries beside it.
/// </summary>
public sealed record ComputeSignatureResult(string Scheme, string PublicKey, string SignedHeaders, string Signature, DateTime Timestamp);
