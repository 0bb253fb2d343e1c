namespace WellaLio;

/// <summary>
///   Manages certificates.
/// </summary>
public interface ICertificateManager
{
  /// <summary>
  ///   Occurs when a certificate is added.
  /// </summary>
  event EventHandler<CertificateAddedEventArgs> CertificateAdded;

  /// <summary>
  ///   Finds the latest certificates.
  /// </summary>
  /// <param name="filter">A filter for matching certificates.</param>
  /// <param name="cancellationToken">The cancellation token.</param>
  /// <returns>
  ///   Task results contain latest certificates in the latest order.
  /// </returns>
  Task<IReadOnlyList<Certificate>> FindLatestCertificatesAsync(CertificateFilter filter, CancellationToken cancellationToken);

  /// <summary>
  ///   Finds the latest certificate informations.
  /// </summary>
  /// <param name="filter">A filter for matching certificates.</param>
  /// <param name="cancellationToken">The cancellation token.</param>
  /// <returns>
  ///   Task results contain latest certificate informations in the latest order.
  /// </returns>
  Task<IReadOnlyList<CertificateInfo>> FindLatestCertificateInfoAsync(CertificateFilter filter, CancellationToken cancellationToken);

  /// <summary>
  ///   Finds the latest certificate allocated for the specified cash register code.
  /// </summary>
  /// <param name="cashRegisterCode">The cash register code to find the certificate for.</param>
  /// <param name="cancellationToken">The cancellation token.</param>
  /// <returns>
  ///   Task results contain the certificate or <c>null</c> if it has not been found.
  /// </returns>
  Task<Certificate?> FindLatestCertificateAsync(ORPCode cashRegisterCode, CancellationToken cancellationToken);

  /// <summary>
  ///   Finds the latest certificate information allocated for the specified cash register code.
  /// </summary>
  /// <param name="cashRegisterCode">The cash register code to find the certificate for.</param>
  /// <param name="cancellationToken">The cancellation token.</param>
  /// <returns>
  ///   Task results contain the certificate information or <c>null</c> if it has not been found.
  /// </returns>
  Task<CertificateInfo?> FindLatestCertificateInfoAsync(ORPCode cashRegisterCode, CancellationToken cancellationToken);

  /// <summary>
  ///   Finds the latest valid certificate allocated for the specified cash register code.
  /// </summary>
  /// <param name="cashRegisterCode">The cash register code to find the certificate for.</param>
  /// <param name="cancellationToken">The cancellation token.</param>
  /// <returns>
  ///   Task results contain the certificate or <c>null</c> if it has not been found.
  /// </returns>
  Task<Certificate?> FindLatestValidCertificateAsync(ORPCode cashRegisterCode, CancellationToken cancellationToken);

  /// <summary>
  ///   Finds the latest valid certificate information allocated for the specified cash register code.
  /// </summary>
  /// <param name="cashRegisterCode">The cash register code to find the certificate for.</param>
  /// <param name="cancellationToken">The cancellation token.</param>
  /// <returns>
  ///   Task results contain the certificate info or <c>null</c> if it has not been found.
  /// </returns>
  Task<CertificateInfo?> FindLatestValidCertificateInfoAsync(ORPCode cashRegisterCode, CancellationToken cancellationToken);

  /// <summary>
  ///   Adds a certificate to the collection of certificates if it does not exist yet.
  /// </summary>
  /// <param name="certificate">The certificate to add.</param>
  /// <param name="cancellationToken">The cancellation token.</param>
  /// <returns>
  ///   The result indicates an information on the added certificate.
  /// </returns>
  Task<CertificateInfo> AddCertificateAsync(Certificate certificate, CancellationToken cancellationToken);
}
