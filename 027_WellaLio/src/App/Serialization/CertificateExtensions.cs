/*
 * Extension helpers read a certificate's subject name: they split it into distinguished-name
 * parts, compare it with the issuer name, and fetch its simple name.
 */
#nullable enable
using System;
using System.Diagnostics.CodeAnalysis;
using System.Security.Cryptography.X509Certificates;
using Annotations;
using WellaLio;

namespace App.Serialization;

internal static class CertificateExtensions
{
    public static DistinguishedNameParts GetSubjectNameMap(this X509Certificate2 cert)
    {
        return DistinguishedNameExtensions.GetDistinguishedNameParts(cert.SubjectName);
    }

    public static bool HasSelfSignedName(this X509Certificate2 cert)
    {
        // Compares the raw encoded bytes, so names with equal text but different encodings count
        // as different.
        return ((ReadOnlySpan<byte>)cert.SubjectName.RawData).SequenceEqual(cert.IssuerName.RawData);
    }

    public static bool TryGetSimpleName(this X509Certificate2 cert, [NotNullWhen(true)] out string? cn)
    {
        cn = cert.GetNameInfo(X509NameType.SimpleName, false);
        return cn != null;
    }
}
