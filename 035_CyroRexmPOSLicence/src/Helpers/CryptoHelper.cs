/*
 * Turns strings into SHA-512 based text and into fixed-length strings of decimal digits; the
 * licence codes use the digit form as short signatures.
 */
using System;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace CyroRex.mPOS.Licence.Helpers
{
    public static class CryptoHelper
    {
        public static String CreateSHA512Hash(String data)
        {
            if (data == null)
            {
                throw new ArgumentNullException(nameof(data));
            }

            using (var sha = SHA512.Create())
            {
                var bytes = Encoding.UTF8.GetBytes(data);
                // The raw digest bytes are decoded as UTF-8 text rather than shown as hex, so the
                // characters depend on how those bytes decode.
                var hash = Encoding.UTF8.GetString(sha.ComputeHash(bytes));

                return hash;
            }
        }

        public static String GetNumericHash(String data, Int32 desiredLength)
        {
            if (data == null)
            {
                throw new ArgumentNullException(nameof(data));
            }

            if (desiredLength < 1)
            {
                throw new ArgumentOutOfRangeException("Desired length must be at least 1", nameof(desiredLength));
            }

            var hash = CreateSHA512Hash(data);
            // Keeps characters whose code is below 'c' (99) and writes each code in decimal, so
            // 'A' adds "65" and '0' adds "48".
            var digits = String.Concat(hash.Where(c => c < 'c').Select(c => ((Byte)c).ToString()));
            // Pads with '0' or cuts to the exact length: digits "6548" with length 6 give
            // "654800".
            var result = digits.PadRight(desiredLength, '0').Substring(0, desiredLength);

            return result;
        }
    }
}
