/*
 * Holds the UPC content check that UPC-A and UPC-E share. The stored length must be 11 or 12, and
 * every byte must be an ASCII digit; otherwise the constructor throws an ArgumentException.
 */
using System;
using System.Linq;

namespace CyroRex.EscPos.Models
{
    public abstract class UPCBarcodeBase : Barcode
    {
        internal UPCBarcodeBase(byte[] content, BarcodeSystemType type)
            : base(content, type)
        {
            var contentLength = this.ContentLength;

            // For example, 11 or 12 digits pass, while 10 or 13 digits throw.
            if (contentLength < 11 || contentLength > 12)
            {
                throw new ArgumentException("UPC barcode system requires length of data to be between 11 and 12", nameof(content));
            }

            if (content.Any(b => !UPCBarcodeBase.IsValid(b)))
            {
                throw new ArgumentException("UPC barcode system supports only numeric characters.", nameof(content));
            }
        }
        
        public static bool IsValid(byte value)
        {
            return char.IsDigit((char)value);
        }
    }
}
