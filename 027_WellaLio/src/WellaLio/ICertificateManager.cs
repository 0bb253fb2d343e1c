/*
 * Declares how certificates are added per cash register and looked up, by filter or by ORPCode,
 * either bare or wrapped in CertificateInfo; the Valid variants leave out expired certificates.
 */
using WellaLio.Core.Data;
using WellaLio.Core.Data.Queries;
namespace WellaLio;


public interface ICertificateManager
{
    /// <summary>
    /// Lets other components react to each successfully added certificate.
    /// </summary>
    event EventHandler<CertificateAddedEventArgs>? CertificateAdded;

    /// <exception cref="PreconditionException">
    /// <para><see cref="Certificate"/> must not be expired.</para>
    /// </exception>
    Task<CertificateInfo> AddCertificateAsync(
        Certificate certificate,
        CancellationToken cancellationToken
    );

    Task<IReadOnlyList<Certificate>> FindLatestCertificatesAsync(
        CertificateFilter filter,
        CancellationToken cancellationToken
    );

    Task<IReadOnlyList<CertificateInfo>> FindLatestCertificateInfoAsync(
        CertificateFilter filter,
        CancellationToken cancellationToken
    );

    Task<Certificate?> FindLatestCertificateAsync(
        ORPCode cashRegisterCode,
        CancellationToken cancellationToken
    );

    Task<CertificateInfo?> FindLatestCertificateInfoAsync(
        ORPCode cashRegisterCode,
        CancellationToken cancellationToken
    );

    /// <summary>
    /// Returns null both when no certificate exists for the code and when the latest one has
    /// expired.
    /// </summary>
    Task<Certificate?> FindLatestValidCertificateAsync(
        ORPCode cashRegisterCode,
        CancellationToken cancellationToken
    );

    Task<CertificateInfo?> FindLatestValidCertificateInfoAsync(
        ORPCode cashRegisterCode,
        CancellationToken cancellationToken
    );
}
