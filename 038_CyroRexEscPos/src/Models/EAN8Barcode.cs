/*
 * Checks EAN8 content: it must be 7 or 8 bytes long, and each byte must be an ASCII digit from '0'
 * to '9'; anything else throws an ArgumentException.
 */
using System;
using System.Linq;

namespace CyroRex.EscPos.Models
{
    public sealed class EAN8Barcode : Barcode
    {
        public EAN8Barcode(byte[] content)
            : base(content, BarcodeSystemType.EAN8)
        {
            var contentLength = this.ContentLength;

            // For example, 8 digits pass, while 6 or 9 digits throw.
            if (contentLength < 7 || contentLength > 8)
            {
                throw new ArgumentException("EAN8 barcode system requires length of data to be between 7 and 8", nameof(content));
            }

            if (content.Any(b => !EAN8Barcode.IsValid(b)))
            {
                throw new ArgumentException("EAN8 barcode system supports only numeric characters.", nameof(content));
            }
        }

        public static bool IsValid(byte value)
        {
            return char.IsDigit((char)value);
        }
    }
}
