/*
 * Adds string extension methods that forward to CryptoHelper, so licence code can hash a string or
 * derive a digit-only hash of fixed length.
 */
using CyroRex.mPOS.Licence.Helpers;
using System;

namespace CyroRex.mPOS.Licence.Extensions
{
    public static class StringExtensions
    {
        public static String Hash(this String self)
        {
            return CryptoHelper.CreateSHA512Hash(self);
        }

        public static String GetNumericHash(this String self, Int32 desiredLength)
        {
            return CryptoHelper.GetNumericHash(self, desiredLength);
        }
    }
}
