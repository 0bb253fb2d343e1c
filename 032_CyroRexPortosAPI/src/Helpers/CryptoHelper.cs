/*
 * Returns keyLength bytes from the system cryptographic random generator as Base64, so 32 bytes
 * give a 44-character string and 0 gives an empty one.
 */
using System;
using System.Security.Cryptography;

namespace CyroRex.Portos.API.Helpers
{
    internal static class CryptoHelper
    {
        public static string GenerateRandomCryptographicKey(int keyLength)
        {
            using (RNGCryptoServiceProvider rngCryptoServiceProvider = new RNGCryptoServiceProvider())
            {
                byte[] randomBytes = new byte[keyLength];
                rngCryptoServiceProvider.GetBytes(randomBytes);
                return Convert.ToBase64String(randomBytes);
            }
        }
    }
}
