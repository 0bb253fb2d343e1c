namespace CyroRex.NWS4;

/// <summary>
/// The key pair an NWS4 signature is made with: the public key names the caller, the private key
/// signs.
/// </summary>
public sealed class Credentials
{
    public Credentials(string publicKey, string privateKey)
    {
        PublicKey = publicKey;
        PrivateKey = privateKey;
    }

    public string PublicKey { get; }

    public string PrivateKey { get; }
}
