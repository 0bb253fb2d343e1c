using System;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using Adapters;
using App.Text;

namespace WellaLio.Core.Helpers
{
    /// <summary>Represents a cryptography helpers.</summary>
    public static class CryptoHelper
    {
        /// <summary>Computes a checksum of the passed buffer by using SHA1 algorithm.</summary>
        public static byte[] ComputeSHA1Hash(byte[] buffer)
        {
            // A new algorithm instance per call means instances are never shared across threads.
            using (var algorithm = new SHA1Managed())
            {
                return algorithm.ComputeHash(buffer);
            }
        }

        /// <summary>Computes a checksum of the passed buffer by using SHA256 algorithm.</summary>
        public static byte[] ComputeSHA256Hash(string text, Encoding encoding)
        {
            if (encoding == null) throw new ArgumentNullException(nameof(encoding));

            using (var algorithm = new SHA256Managed())
            {
                // A null text makes GetBytes throw.
                var buffer = encoding.GetBytes(text);
                return algorithm.ComputeHash(buffer);
            }
        }

        /// <summary>Computes a checksum of the passed buffer by using SHA1 algorithm.</summary>
        public static string ComputeSHA1HexHashString(string text, Encoding encoding)
        {
            if (encoding == null) throw new ArgumentNullException(nameof(encoding));
            // The hex string form comes from HexConverter.
            return HexConverter.ToHex(ComputeSHA1Hash(encoding.GetBytes(text)));
        }

        /// <summary>Computes a checksum of the passed buffer by using SHA256 algorithm.</summary>
        public static byte[] ComputeSHA256Hash(byte[] buffer)
        {
            using (var algorithm = new SHA256Managed())
            {
                return algorithm.ComputeHash(buffer);
            }
        }

        /// <summary>Computes a checksum of the passed buffer by using SHA256 algorithm.</summary>
        public static string ComputeSHA256HashString(string text, Encoding encoding)
        {
            if (encoding == null) throw new ArgumentNullException(nameof(encoding));
            // Same digest as ComputeSHA256Hash(string, Encoding), but returned as hex text.
            return HexConverter.ToHex(ComputeSHA256Hash(encoding.GetBytes(text)));
        }

        /// <summary>Creates a PKCS#1 RSA PKCS#1 digital signature in SHA256.</summary>
        public static byte[] CreateRSAPKCS1SHA256Signature(X509Certificate2 certificate, byte[] data)
        {
            if (certificate == null) throw new ArgumentNullException(nameof(certificate));
            // Checked first so a public-only certificate gives a clear error rather than a null
            // key.
            if (!certificate.HasPrivateKey) throw new InvalidOperationException(StringTable.GetString057());

            // The returned key is disposed after signing, so it is not kept past this call.
            using (var privateKey = certificate.GetRSAPrivateKey())
            {
                // CreateSignature expects the data to be a digest already, so a SHA-256 hash of
                // the payload must be passed in, not the raw payload.
                return CreateRSAPKCS1SHA256Formatter(privateKey).CreateSignature(data);
            }
        }

        private static RSAPKCS1SignatureFormatter CreateRSAPKCS1SHA256Formatter(AsymmetricAlgorithm key)
        {
            return CreateRSAPKCS1Foramter(HashAlgorithmName.SHA256, key);
        }

        private static RSAPKCS1SignatureFormatter CreateRSAPKCS1Foramter(HashAlgorithmName hashAlgorithm, AsymmetricAlgorithm key)
        {
            var formatter = new RSAPKCS1SignatureFormatter(key);
            // The hash name must match the digest in the data, or the signature will not verify.
            formatter.SetHashAlgorithm(hashAlgorithm.Name);
            return formatter;
        }
    }
}
