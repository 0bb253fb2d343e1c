/*
 * Turns barcode and QR code print tokens into option objects using the Try pattern: each method
 * sets its out value to null first, throws on a null token, and returns false instead of throwing
 * when the token's data cannot be printed.
 */
using System;

using App.Text;
using WellaLio.Core.Printing.Models;

namespace App.Receipts.Printing
{
    internal static class BarcodeTokenExtensions
    {
        // Methods
        public static bool TryCreateBarcode(this BarcodeToken token, out BarcodeOptions builder)
        {
            // Cleared up front so every false return leaves the caller with null.
            builder = null;
            if (token == null)
            {
                throw new ArgumentNullException(StringTable.GetString39());
            }
            
            string content = token.Content;
            if (string.IsNullOrWhiteSpace(content))
            {
                return false;
            }
            
            BarcodeType? type = token.Type;
            
            // A barcode needs a symbology, so a token without one is refused rather than given a
            // default type.
            if (type == null)
            {
                return false;
            }

            // Missing values take defaults: the HRI enum's default value, height 60 and element
            // width Semithin (3).
            BarcodeHriPosition hriPosition = token.HriPosition ?? default;
            byte height = token.Height ?? 60;
            // The default only replaces a missing height, so an explicit 0 still reaches this
            // check and is refused; for example, a null height becomes 60 and passes.
            if (height == 0)
            {
                return false;
            }

            BarcodeElementWidth elementWidth = token.ElementWidth ?? BarcodeElementWidth.Semithin;
            builder = new BarcodeOptions(content, type.Value, hriPosition, height, elementWidth);
            return true;
        }

        public static bool TryCreateQrCode(this QrCodeToken token, out ReceiptId builder)
        {
            builder = null;
            if (token == null)
            {
                throw new ArgumentNullException(StringTable.GetString39());
            }
            
            string content = token.Content;
            if (string.IsNullOrWhiteSpace(content))
            {
                return false;
            }
            
            builder = new ReceiptId(content);
            return true;
        }
    }
}
