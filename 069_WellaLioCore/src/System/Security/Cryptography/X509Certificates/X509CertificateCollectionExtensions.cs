/*
 * Picks exactly one certificate from a collection by its friendly name, and throws when none or
 * more than one matches.
 */
using System.Linq;

namespace System.Security.Cryptography.X509Certificates
{
    public static class X509CertificateCollectionExtensions
    {
        public static X509Certificate2 GetCertificate(this X509CertificateCollection self, string friendlyName)
        {
            if (self == null)
            {
                throw new ArgumentNullException(nameof(self));
            }

            // Cast throws InvalidCastException for any element that is not an X509Certificate2.
            // The == comparison is ordinal and case-sensitive, and the whole collection is read so
            // that duplicates are caught.
            var certificates = self
                                .Cast<X509Certificate2>()
                                .Where(c => c.FriendlyName == friendlyName)
                                .ToList();

            if (certificates.Count > 1)
            {
                throw new InvalidOperationException("More than one certificate found with freindly name '" + friendlyName + "'");
            }

            var certificate = certificates.FirstOrDefault();
            if (certificate == null)
            {
                throw new InvalidOperationException("Certificate with freindly name '" + friendlyName + "' was not found");
            }

            return certificate;
        }
    }
}
