/*
 * Holds the state every barcode model shares: the content bytes, a one-byte content length and the
 * system type, all set once in the constructor and read-only afterwards.
 */
using System;

namespace CyroRex.EscPos.Models
{
    public abstract partial class Barcode
    {
        internal Barcode(byte[] content, byte contentLength, BarcodeSystemType type)
        {
            this.Content = content ?? throw new ArgumentNullException(nameof(content));

            // A zero length is rejected, so ContentLength is always 1 to 255.
            if (contentLength == 0)
            {
                throw new ArgumentOutOfRangeException(nameof(content));
            }

            this.ContentLength = contentLength;
            this.Type = type;
        }

        public byte[] Content { get; }

        public byte ContentLength { get; }

        internal BarcodeSystemType Type { get; }
    }
}
