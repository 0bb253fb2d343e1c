namespace CyroRex.NWS4;

/// <summary>
/// Options of the NWS4 signer.
/// </summary>
public sealed class AuthorizationHeaderSignerOptions
{
    /// <summary>
    /// Scheme written in front of the Authorization header value.
    /// </summary>
    public string Scheme { get; set; } = AuthorizationHeaderSigner.DefaultScheme;
}
