/*
 * Renders a receipt id as a QR code with QRCoder, either as a Bitmap or as BMP file bytes.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using QRCoder;

namespace App.Receipts.Printing
{
  internal static class QrCodeExtensions
  {
    public static Bitmap ToQrBitmap(this ReceiptId receiptId)
    {
      if (receiptId == null)
      {
        throw new ArgumentNullException(nameof(receiptId));
      }

      string data = receiptId.ToString();

      // Uses error correction level M and a fixed version 5 (37 by 37 modules), with each module
      // drawn 6 pixels wide. The caller owns the returned Bitmap and must dispose it.
      return new QRCode(new QRCodeGenerator().CreateQrCode(data, QRCodeGenerator.ECCLevel.M, false, false, QRCodeGenerator.EciMode.Default, 5)).GetGraphic(6);
    }

    /// <summary>
    /// The same QR code as BMP data, the form the ESC/POS raster image takes.
    /// </summary>
    public static byte[] ToQrBmpBytes(this ReceiptId receiptId)
    {
      // Both the bitmap and the stream are disposed here; only the BMP bytes leave the method.
      using (Bitmap bitmap = receiptId.ToQrBitmap())
      using (var stream = new MemoryStream())
      {
        bitmap.Save(stream, ImageFormat.Bmp);
        return stream.ToArray();
      }
    }
  }
}
