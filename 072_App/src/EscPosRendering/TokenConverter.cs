using App.Receipts.Printing;
using WellaLio.Core.Printing.Models;

namespace EscPosRendering
{
    /// <summary>
    /// The barcode and QR code tokens of a receipt text as the document printers write them: the same rules as
    /// BarcodeTokenExtensions (blank content, a missing type or a zero height give nothing; defaults otherwise).
    /// </summary>
    internal static class TokenConverter
    {
        public static bool TryConvert(BarcodeToken token, out BarcodeData barcode)
        {
            barcode = null;
            if (!token.TryCreateBarcode(out BarcodeOptions options))
            {
                return false;
            }

            barcode = new BarcodeData(options.GetData(), options.GetBarcodeType(), options.GetHriPosition(), options.GetHeight(), options.GetElementWidth());
            return true;
        }

        public static bool TryConvert(QrCodeToken token, out NonEmptyText qrCode)
        {
            qrCode = null;
            if (!token.TryCreateQrCode(out ReceiptId receiptId))
            {
                return false;
            }

            qrCode = new NonEmptyText(receiptId.ToString());
            return true;
        }
    }
}
