/*
 * Checks ITF content: the stored length must be even and within 1 to 255, and every byte must be
 * an ASCII digit.
 */
using System;
using System.Linq;

namespace CyroRex.EscPos.Models
{
    public sealed class ITFBarcode : Barcode
    {
        public ITFBarcode(byte[] content)
            :base(content, BarcodeSystemType.ITF)
        {
            var contentLength = this.ContentLength;

            // ITF encodes digits in pairs, so the length must be even. A length of 5 fails the
            // modulo test and 6 passes, which makes the real minimum 2.
            if (contentLength < 1 || contentLength > 255 || contentLength % 2 != 0)
            {
                throw new ArgumentException("ITFBarcode barcode system requires length of data to be even number between 1 and 255", nameof(content));
            }

            if (content.Any(b => !ITFBarcode.IsValid(b)))
            {
                throw new ArgumentException("Invalid ITFBarcode character.", nameof(content));
            }
        }

        public static bool IsValid(byte value)
        {
            return char.IsDigit((char)value);
        }
    }
}
