namespace Annotations;

/// <summary>
/// Where a moment lies against a certificate's validity period.
/// </summary>
internal enum CertificateValidityState
{
    NotYetValid,
    Valid,
    AboutToExpire,
    Expired,
}
