/*
 * Checks Code93 content: the stored length must be 1 to 255, and each byte must be 7-bit ASCII
 * (0x00 to 0x7F). Any byte of 0x80 or above throws an ArgumentException.
 */
using System;
using System.Linq;

namespace CyroRex.EscPos.Models
{
    public sealed class Code93Barcode : Barcode
    {
        public Code93Barcode(byte[] content)
            : base(content, BarcodeSystemType.CODE93)
        {
            var contentLength = this.ContentLength;

            if (contentLength < 1 || contentLength > 255)
            {
                throw new ArgumentException("CODE93 barcode system requires length of data to be between 1 and 255", nameof(content));
            }
            
            if (content.Any(b => !Code93Barcode.IsValid(b)))
            {
                throw new ArgumentException("CODE93 CODABAR character.", nameof(content));
            }
        }

        public static bool IsValid(byte value)
        {
            return value >= 0 && value <= 0x7F; // all characters from CharacterCode set
        }
    }
}
