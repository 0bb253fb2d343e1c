/*
 * Turns a byte array into text by formatting each byte with one of two format strings chosen by
 * alternateCase; an empty array gives an empty string.
 */
using System;
using System.Text;

namespace Utilities
{
    internal static class HexEncoder
    {
        public static string ToHexString(byte[] bytes, bool alternateCase = false)
        {
            if (bytes == null)
            {
                throw new ArgumentNullException(Messages.Strings.Bv());
            }

            string format = alternateCase ? Messages.Strings.op() : Messages.Strings.oP();
            // Pre-sized for two characters per byte.
            StringBuilder builder = new StringBuilder(bytes.Length * 2);
            foreach (byte value in bytes)
            {
                builder.AppendFormat(System.Globalization.CultureInfo.InvariantCulture, format, value);
            }

            return builder.ToString();
        }
    }
}
