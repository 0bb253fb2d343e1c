using System.ComponentModel.DataAnnotations;
using System.Net;

namespace CyroRex.Expose.Net.Licensing;

/// <summary>
/// <see cref="LicensingClient"/>'s configuration options.
/// </summary>
public sealed class LicensingClientOptions
{
    /// <summary>
    /// API url. If null <see cref="LicensingClient.DefaultServerUrl"/> is used.
    /// </summary>
    public Uri? ServerUrl { get; set; }

    /// <summary>
    /// Public key.
    /// </summary>
    [MinLength( 1 )]
    public string PublicKey { get; set; } = string.Empty;

    /// <summary>
    /// Private key.
    /// </summary>
    [MinLength( 1 )]
    public string PrivateKey { get; set; } = string.Empty;

    /// <summary>
    /// Proxy object to use for a request.
    /// </summary>
    public IWebProxy? Proxy { get; set; }
}
