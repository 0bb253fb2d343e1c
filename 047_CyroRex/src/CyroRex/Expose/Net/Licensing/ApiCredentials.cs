using System.ComponentModel.DataAnnotations;

namespace CyroRex.Expose.Net.Licensing;

/// <summary>
/// Represents credentials.
/// </summary>
public sealed class ApiCredentials
{
    /// <summary>
    /// Public key.
    /// </summary>
    [MinLength( 1 )]
    public string PublicKey { get; init; } = string.Empty;

    /// <summary>
    /// Private key.
    /// </summary>
    [MinLength( 1 )]
    public string PrivateKey { get; init; } = string.Empty;

    /// <summary>
    /// Initializes a new instance of the <see cref="ApiCredentials"/> class.
    /// </summary>
    public ApiCredentials()
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="ApiCredentials"/> class.
    /// </summary>
    public ApiCredentials( string publicKey, string privateKey )
    {
        // No check here: empty keys are rejected only where MinLength validation runs, such as
        // ValidateDataAnnotations.
        PublicKey = publicKey;
        PrivateKey = privateKey;
    }
}
