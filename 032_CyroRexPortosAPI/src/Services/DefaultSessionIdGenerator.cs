/*
 * Builds random identifiers from ASCII letters and digits drawn from a cryptographic random
 * source. It discards the byte values that would skew the character distribution.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using CyroRex.mPOS.API.Infrastructure.Services;

namespace CyroRex.Portos.API.Services
{
    internal sealed class DefaultSessionIdGenerator : ISessionIdGenerator
    {
        const string allowedChars = "abcdefghijklmnopqrstuvwxyzABCDEFGHIJKLMNOPQRSTUVWXYZ0123456789";

        public DefaultSessionIdGenerator()
        {
            
        }

        #region ISessionIdGenerator

        public string GenerateId(int length)
        {
            return RandomString(length, allowedChars);
        }

        #endregion

        #region Private Members

        private string RandomString(int length, string allowedChars)
        {
            // A length of 0 is allowed and returns an empty string.
            if (length < 0) throw new ArgumentOutOfRangeException(nameof(length), "length cannot be less than zero.");

            if (string.IsNullOrEmpty(allowedChars)) throw new ArgumentException("allowedChars may not be empty.");

            // Duplicate characters are collapsed first so none gets extra weight. The 256 limit
            // exists because each character must map to at least one byte value.
            var hash = new HashSet<char>(allowedChars);
            var chars = hash.ToArray();

            if (256 < chars.Length) throw new ArgumentException(string.Format("allowedChars may contain no more than {0} characters.", 256));

            using (var rng = new RNGCryptoServiceProvider())
            {
                var result = new StringBuilder();
                // Bytes are drawn 128 at a time, and the buffer is refilled until enough
                // characters are accepted, because rejected bytes make the number of bytes needed
                // vary.
                var buffer = new byte[128];
                while (result.Length < length)
                {
                    rng.GetBytes(buffer);
                    for (var i = 0; i < buffer.Length && result.Length < length; ++i)
                    {
                        // Divide the byte into allowedCharSet-sized groups. If the 
                        // random value falls into the last group and the last group is 
                        // too small to choose from the entire allowedCharSet, ignore 
                        // the value in order to avoid biasing the result.
                        var outOfRangeStart = 256 - 256 % chars.Length;
                        if (outOfRangeStart <= buffer[i])
                        {
                            continue;
                        }
                        result.Append(chars[buffer[i] % chars.Length]);
                    }
                }
                return result.ToString();
            }
        }

        #endregion
    }
}
