namespace CyroRex.SwissbitWormApi;

/// <summary>
/// The PIN that unlocks the protected card functions.
/// </summary>
public sealed record WormApiPin(string Value);

/// <summary>
/// The key that signs written entries with a CBC-MAC.
/// </summary>
public sealed class WormApiCbcMacKey
{
    public WormApiCbcMacKey(byte[] key)
    {
        Key = key ?? throw new ArgumentNullException(nameof(key));
    }

    public byte[] Key { get; }
}

/// <summary>
/// The kind of public RSA key that protects the CBC-MAC key handed to the card; the card reports a
/// 64-byte modulus.
/// </summary>
public enum WormApiPublicRsaKeyType
{
    Rsa512,
}
