/*
 * Reads a cash register code and distinguished name parts from a signing certificate's subject
 * name, and classifies the certificate's validity at a given moment. GetValidity does the
 * classification. Each of the four Is... helpers calls it and compares the resulting state. Only
 * IsAboutToExpire passes a threshold, so the other helpers never see AboutToExpire and treat
 * near-expiry certificates as Valid. GetCashRegisterCode throws InvalidOperationException where
 * TryGetCashRegisterCode returns false.
 */
using System.Diagnostics.CodeAnalysis;
using Messages;
using WellaLio;
using VatRates;

namespace Annotations;

/// <summary>
/// Provides extension methods for reading data and validity from signing certificates.
/// </summary>
internal static class CertificateExtensions
{
    /// <summary>
    /// Throws ArgumentNullException for a null certificate and InvalidOperationException when the
    /// subject name has no organization unit; otherwise returns the code built from that unit.
    /// </summary>
    public static ORPCode GetCashRegisterCode(this SigningCertificate certificate)
    {
        if (certificate is null)
            throw new ArgumentNullException(Strings.CertificateParameter());

        if (!TryGetCashRegisterCode(certificate, out var cashRegisterCode))
            throw new InvalidOperationException(Strings.CashRegisterCodeNotFound());

        return cashRegisterCode;
    }

    public static bool TryGetCashRegisterCode(this SigningCertificate certificate, [NotNullWhen(true)] out ORPCode? cashRegisterCode)
    {
        if (certificate is null)
            throw new ArgumentNullException(Strings.CertificateParameter());

        // The code comes from the organization unit of the subject, not of the issuer.
        if (certificate.SubjectName.TryGetOrganizationUnit(out var organizationUnit))
        {
            cashRegisterCode = new ORPCode(organizationUnit);
            return true;
        }

        cashRegisterCode = null;
        return false;
    }

    public static DistinguishedNameParts GetDic(this SigningCertificate certificate)
    {
        if (certificate is null)
            throw new ArgumentNullException(Strings.CertificateParameter());

        return certificate.SubjectName.GetDistinguishedNameParts();
    }

    public static bool TryGetDic(this SigningCertificate certificate, [NotNullWhen(true)] out DistinguishedNameParts? dic)
    {
        if (certificate is null)
            throw new ArgumentNullException(Strings.CertificateParameter());

        return certificate.SubjectName.TryGetDistinguishedNameParts(out dic);
    }

    public static bool IsSelfSigned(this SigningCertificate certificate)
    {
        // Compares the encoded subject and issuer names byte by byte, so names that differ only in
        // encoding count as different.
        return certificate.SubjectName.RawData.AsSpan().SequenceEqual(certificate.IssuerName.RawData);
    }

    internal static CertificateValidityResult GetValidity(this SigningCertificate certificate, DateTimeOffset dateTime, int? aboutToExpireThresholdDays = null)
    {
        if (certificate is null)
            throw new ArgumentNullException(Strings.CertificateParameter());

        // Both sides are converted to UTC before comparing, so the offset of the input doesn't
        // shift the result.
        var now = dateTime.ToUniversalTime().DateTime;
        var notBefore = certificate.NotBefore.ToUniversalTime();
        var notAfter = certificate.NotAfter.ToUniversalTime();

        // Whole days until NotAfter, rounded down: 2.5 days left gives 2, and half a day past
        // expiry gives -1, so the value is negative for every expired certificate.
        var daysLeft = (int)Math.Floor((notAfter - now).TotalDays);

        if (now < notBefore)
            return new CertificateValidityResult(CertificateValidityState.NotYetValid, daysLeft);

        // Both ends of the window are included, so a moment equal to NotAfter still counts as
        // Valid or AboutToExpire, with daysLeft 0.
        if (now >= notBefore && now <= notAfter)
        {
            // The comparison is strict: with a threshold of 30, 29 days left gives AboutToExpire
            // and 30 gives Valid.
            if (aboutToExpireThresholdDays.HasValue && daysLeft < aboutToExpireThresholdDays.Value)
                return new CertificateValidityResult(CertificateValidityState.AboutToExpire, daysLeft);

            return new CertificateValidityResult(CertificateValidityState.Valid, daysLeft);
        }

        if (now > notAfter)
            return new CertificateValidityResult(CertificateValidityState.Expired, daysLeft);

        throw new InvalidOperationException();
    }

    public static bool IsNotYetValid(this SigningCertificate certificate, DateTimeOffset dateTime)
    {
        return (CertificateValidityState)certificate.GetValidity(dateTime) == CertificateValidityState.NotYetValid;
    }

    public static bool IsValid(this SigningCertificate certificate, DateTimeOffset dateTime)
    {
        return (CertificateValidityState)certificate.GetValidity(dateTime) == CertificateValidityState.Valid;
    }

    public static bool IsAboutToExpire(this SigningCertificate certificate, DateTimeOffset dateTime, int aboutToExpireThresholdDays)
    {
        return (CertificateValidityState)certificate.GetValidity(dateTime, aboutToExpireThresholdDays) == CertificateValidityState.AboutToExpire;
    }

    public static bool IsExpired(this SigningCertificate certificate, DateTimeOffset dateTime)
    {
        return (CertificateValidityState)certificate.GetValidity(dateTime) == CertificateValidityState.Expired;
    }
}
