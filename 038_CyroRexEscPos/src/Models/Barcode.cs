using System;

namespace CyroRex.EscPos.Models
{
    public abstract partial class Barcode
    {
        /// <summary>
        /// The content length is sent as one byte, so content longer than 255 bytes is rejected. A
        /// null array is passed on for the other constructor to reject.
        /// </summary>
        internal Barcode(byte[] content, BarcodeSystemType type)
            : this(content, GetContentLength(content), type)
        {
        }

        private static byte GetContentLength(byte[] content)
        {
            if (content == null)
            {
                return 0;
            }

            if (content.Length > byte.MaxValue)
            {
                throw new ArgumentOutOfRangeException(nameof(content), "Barcode content must not be longer than 255 bytes.");
            }

            return (byte)content.Length;
        }
    }
}
