/*
 * Hashes and checks passwords with HMAC-SHA256. The base64-decoded salt is the HMAC key, and the
 * hash is returned as base64 text. A salt is 32 random bytes passed through SHA-512, which gives a
 * 64-byte key encoded as base64.
 */
using CyroRex.Common.Helpers;
using System;
using System.Security;
using System.Security.Cryptography;
using System.Text;

namespace CyroRex.mPOS.Core.Helpers
{
    internal static class SecurityHelper
    {
        internal static String HashPassword(String passwordToHash, String salt)
        {
            byte[] dataBytes = Encoding.UTF8.GetBytes(passwordToHash);

            // The salt must be valid base64; otherwise Convert.FromBase64String throws
            // FormatException.
            using (var hmac = new HMACSHA256(Convert.FromBase64String(salt)))
            {
                return Convert.ToBase64String(hmac.ComputeHash(dataBytes));
            }
        }

        internal static Boolean AuthenticatePassword(String salt, String hashedPassword, SecureString password)
        {
            // The password is hashed with the same salt as the stored hash, and the two base64
            // strings are compared.
            var hash = HashPassword(SecureStringHelper.ToString(password), salt);
            return hashedPassword == hash;
        }

        internal static String GenerateSalt()
        {
            using (var random = RandomNumberGenerator.Create())
            {
                var randomNumber = new Byte[32];
                random.GetBytes(randomNumber);

                using (var sha512 = SHA512.Create())
                {
                    return Convert.ToBase64String(sha512.ComputeHash(randomNumber));
                }
            }
        }
    }
}
