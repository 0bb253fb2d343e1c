using WellaLio.Core.Data;
namespace WellaLio;

/// <summary>
/// Raised by <see cref="ICertificateManager.CertificateAdded"/> after a certificate has been stored.
/// </summary>
public sealed class CertificateAddedEventArgs : EventArgs
{
    public CertificateAddedEventArgs(Certificate certificate)
    {
        Certificate = certificate ?? throw new ArgumentNullException(nameof(certificate));
    }

    public Certificate Certificate { get; }
}
