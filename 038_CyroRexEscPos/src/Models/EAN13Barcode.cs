/*
 * Checks EAN13 content: it must be 12 or 13 bytes long, and each byte must be an ASCII digit;
 * otherwise the constructor throws an ArgumentException.
 */
using System;
using System.Linq;

namespace CyroRex.EscPos.Models
{
    public sealed class EAN13Barcode : Barcode
    {
        public EAN13Barcode(byte[] content)
            : base(content, BarcodeSystemType.EAN13)
        {
            var contentLength = this.ContentLength;

            if (contentLength < 12 || contentLength > 13)
            {
                throw new ArgumentException("EAN13 barcode system requires length of data to be 12 or 13", nameof(content));
            }

            if (content.Any(b => !EAN13Barcode.IsValid(b)))
            {
                throw new ArgumentException("EAN13 barcode system supports only numeric characters.", nameof(content));
            }
        }

        public static bool IsValid(byte value)
        {
            // The cast keeps values within 0 to 255, where char.IsDigit is true only for '0' to
            // '9' (0x30 to 0x39).
            return char.IsDigit((char)value);
        }
    }
}
