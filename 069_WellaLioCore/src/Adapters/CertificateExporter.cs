using System;
using System.Security.Cryptography.X509Certificates;
using System.Security;

namespace Adapters
{
    /// <summary>Represents a <see cref="X509Certificate"/> export helpers.</summary>
    internal static class CertificateExporter
    {
        /// <summary>Exports a certificate as a Base64-encoded unsigned string.</summary>
        public static string ExportBase64(X509Certificate2 certificate)
        {
            if (certificate == null) throw new ArgumentNullException(nameof(certificate));

            // Exports only the public certificate, never the private key.
            return Convert.ToBase64String(certificate.Export(X509ContentType.Cert));
        }

        /// <summary>Exports a certificate as a Base64-encoded string by using the specified password.</summary>
        public static string ExportBase64(X509Certificate2 certificate, SecureString password)
        {
            if (certificate == null) throw new ArgumentNullException(nameof(certificate));

            // With the Cert content type the password does not cause the private key to be
            // exported.
            return Convert.ToBase64String(certificate.Export(X509ContentType.Cert, password));
        }
    }
}
