/*
 * Turns a byte array into one string by formatting each byte in order with a format string taken
 * from StringTable, using the invariant culture.
 */
using System;
using System.Globalization;
using System.Text;
using App.Text;

namespace Adapters
{
    /// <summary>Represents a hexadecimal conversion helper.</summary>
    internal static class HexConverter
    {
        /// <summary>Converts a byte array to a hexadecimal string.</summary>
        public static string ToHex(byte[] bytes)
        {
            if (bytes == null) throw new ArgumentNullException(StringTable.GetString053());

            // Capacity reserves two characters per input byte; an empty array yields an empty
            // string.
            var sb = new StringBuilder(bytes.Length * 2);
            foreach (var value in bytes)
            {
                sb.AppendFormat(CultureInfo.InvariantCulture, StringTable.GetString054(), value);
            }

            return sb.ToString();
        }
    }
}
