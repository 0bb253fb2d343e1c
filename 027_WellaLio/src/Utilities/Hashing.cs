/*
 * Wraps framework hash and RSA signing helpers. The byte-array methods hash directly, while the
 * string methods first encode the text with the caller's encoding. The hex variants pass the
 * digest to HexEncoder with its default format. Each call creates and disposes its own hash
 * object, so no instance is shared between calls.
 */
using System;
using System.Security.Cryptography;
using System.Text;

namespace Utilities
{
    internal static class Hashing
    {
        public static byte[] Sha1Bytes(byte[] data)
        {
            using (var sha1 = new SHA1Managed())
            {
                return sha1.ComputeHash(data);
            }
        }

        public static byte[] Sha256BytesFromString(string text, Encoding encoding)
        {
            if (encoding == null)
            {
                throw new ArgumentNullException(Messages.Strings.cm());
            }

            using (var sha256 = new SHA256Managed())
            {
                var bytes = encoding.GetBytes(text);
                return sha256.ComputeHash(bytes);
            }
        }
        /// <summary>
        /// The encoding check runs first, so a null encoding throws ArgumentNullException before
        /// any hashing; the same text gives different digests under different encodings.
        /// </summary>
        public static string Sha1HexFromString(string text, Encoding encoding)
        {
            if (encoding == null)
            {
                throw new ArgumentNullException(Messages.Strings.cm());
            }

            return HexEncoder.ToHexString(Sha1Bytes(encoding.GetBytes(text)));
        }

        public static byte[] Sha256Bytes(byte[] data)
        {
            using (var sha256 = new SHA256Managed())
            {
                return sha256.ComputeHash(data);
            }
        }
        public static string Sha256HexFromString(string text, Encoding encoding)
        {
            if (encoding == null)
            {
                throw new ArgumentNullException(Messages.Strings.cm());
            }

            return HexEncoder.ToHexString(Sha256Bytes(encoding.GetBytes(text)));
        }

        public static RSAPKCS1SignatureFormatter CreateRsaSha256Formatter(RSA rsa)
        {
            return CreateRsaSignatureFormatter(HashAlgorithmName.SHA256, rsa);
        }
        /// <summary>
        /// Returns an unsigned PKCS#1 v1.5 formatter bound to the given key; the caller still
        /// computes a digest with the matching algorithm and passes it to CreateSignature.
        /// </summary>
        public static RSAPKCS1SignatureFormatter CreateRsaSignatureFormatter(HashAlgorithmName hashAlgorithm, RSA rsa)
        {
            var formatter = new RSAPKCS1SignatureFormatter(rsa);
            formatter.SetHashAlgorithm(hashAlgorithm.Name);
            return formatter;
        }
    }

}
