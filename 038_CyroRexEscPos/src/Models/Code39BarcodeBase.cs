/*
 * Holds the validation that both Code39 variants share. The constructor accepts only the CODE39 or
 * LegacyCODE39 system type. It then requires a stored length of 1 to 255 and requires every byte
 * to pass IsValid, and it throws an ArgumentException at the first rule that fails.
 */
using System;
using System.Linq;

namespace CyroRex.EscPos.Models
{
    public abstract class Code39BarcodeBase : Barcode
    {
        internal Code39BarcodeBase(byte[] content, BarcodeSystemType type)
            : base(content, type)
        {
            // Rejects every type except the two Code39 system types, even for callers inside the
            // assembly.
            if(type != BarcodeSystemType.CODE39 && type != BarcodeSystemType.LegacyCODE39)
            {
                throw new ArgumentException("Invalid barcode system type.", nameof(type));
            }

            var contentLength = this.ContentLength;

            if (contentLength < 1 || contentLength > 255)
            {
                throw new ArgumentException("CODE39 barcode system requires length of data to be between 1 and 255", nameof(content));
            }

            if (content.Any(b => !Code39BarcodeBase.IsValid(b)))
            {
                throw new ArgumentException("Invalid CODE39 character.", nameof(content));
            }
        }

        /// <summary>
        /// Accepts the digits, the uppercase letters A to Z, space and $ % + - . /. Lowercase
        /// letters fail: 0x61 ('a') lies outside both ranges.
        /// </summary>
        public static bool IsValid(byte value)
        {
            if (value < 0x30 || value > 0x39)
            {
                switch (value)
                {
                    case 0x20: // space
                    case 0x24: // $
                    case 0x25: // %
                    case 0x2B: // +
                        return true;
                }

                return value >= 0x2D && value <= 0x2F || value >= 0x41 && value <= 0x5A; // A-Z - . /

            }

            return true;
        }
    }
}
