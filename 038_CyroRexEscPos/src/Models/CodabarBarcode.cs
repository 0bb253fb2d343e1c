/*
 * Checks Codabar content when the barcode is built. The stored length must be 1 to 255, and every
 * content byte must pass IsValid; otherwise the constructor throws an ArgumentException.
 */
using System;
using System.Linq;

namespace CyroRex.EscPos.Models
{
    public sealed class CodabarBarcode : Barcode
    {
        public CodabarBarcode(byte[] content)
            : base(content, BarcodeSystemType.CODABAR)
        {
            var contentLength = this.ContentLength;

            if (contentLength < 1 || contentLength > 255)
            {
                throw new ArgumentException("CODABAR barcode system requires length of data to be between 1 and 255", nameof(content));
            }

            // Any stops at the first byte that IsValid rejects.
            if (content.Any(b => !CodabarBarcode.IsValid(b)))
            {
                throw new ArgumentException("Invalid CODABAR character.", nameof(content));
            }
        }

        /// <summary>
        /// Accepts the digits '0' to '9', the letters A to D and the symbols $ + - . / :. For
        /// example, 0x2E ('.') falls in the 0x2D-0x2F range and is accepted, while 0x45 ('E')
        /// reaches the final test and fails.
        /// </summary>
        public static bool IsValid(byte value)
        {
            if (value < 0x30 || value > 0x39)
            {
                switch (value)
                {
                    case 0x24: // $
                    case 0x2B: // +
                    case 0x41: // A
                    case 0x42: // B
                    case 0x43: // C
                    case 0x44: // D
                        return true;
                }

                return value >= 0x2D && value <= 0x2F || value == 0x3A; // : - . / 
            }

            return true;
        }
    }
}
