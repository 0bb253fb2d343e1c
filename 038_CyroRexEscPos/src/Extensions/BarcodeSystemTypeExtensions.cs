/*
 * Treats a barcode system type as legacy when its byte value is 0x06 or less.
 */
using CyroRex.EscPos.Models;

namespace CyroRex.EscPos.Extensions
{
    static class BarcodeSystemTypeExtensions
    {
        public static bool IsLegacy(this BarcodeSystemType self)
        {
            return (byte)self <= 0x06;
        }
    }
}
