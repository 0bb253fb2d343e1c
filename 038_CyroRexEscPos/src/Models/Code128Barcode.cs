/*
 * Builds Code128 content. The one-argument constructor stores the bytes as given and checks
 * nothing further. The two-argument constructor uses CreateContent to prepend a two-byte header
 * before the base constructor stores the data. It then checks the stored length and that each byte
 * the caller passed is 7-bit.
 */
using System;
using System.Linq;

namespace CyroRex.EscPos.Models
{
    public sealed class Code128Barcode : Barcode
    {
        public Code128Barcode(byte[] content)
            : base(content, BarcodeSystemType.CODE128)
        {
        }

        public Code128Barcode(byte[] content, Code128BarcodeCharacterSet characterSet)
            : base(Code128Barcode.CreateContent(content, characterSet), BarcodeSystemType.CODE128)
        {
            var contentLength = this.ContentLength;

            if (contentLength < 1 || contentLength > 255)
            {
                throw new ArgumentException("CODE128 barcode system requires length of data to be between 1 and 255", nameof(content));
            }

            // The check runs over the caller's original array, not the header-prefixed copy, so
            // the 0x7B prefix is never tested.
            if (content.Any(b => !Code128Barcode.IsValid(b)))
            {
                throw new ArgumentException("CODE128 CODABAR character.", nameof(content));
            }
        }

        /// <summary>
        /// Returns a copy two bytes longer than the input. For example, {0x31, 0x32} with CodeB
        /// gives {0x7B, 0x42, 0x31, 0x32}.
        /// </summary>
        private static byte[] CreateContent(byte[] content, Code128BarcodeCharacterSet characterSet)
        {
            const byte BarcodeContentCharacterSetCommand = 0x7B;

            // This runs before the base constructor, so a null input has to be caught here before
            // content.Length is read.
            if (content == null)
            {
                throw new ArgumentNullException(nameof(content));
            }

            var modifiedContent = new byte[content.Length + 2];
            modifiedContent[0] = BarcodeContentCharacterSetCommand;
            modifiedContent[1] = (byte)characterSet;

            Array.Copy(content, 0, modifiedContent, 2, content.Length);

            return modifiedContent;
        }

        public static bool IsValid(byte value)
        {
            return value >= 0 && value <= 0x7F; // all characters from CharacterCode set
        }
    }
}
