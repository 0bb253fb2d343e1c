/*
 * Renders text as a QR code bitmap and exposes it as a BMP stream or a PdfSharp XImage. Each call
 * generates a fresh QR image.
 */
using System;

namespace EscPosRendering
{
    using System.Drawing;
    using System.Drawing.Imaging;
    using System.IO;
    using App.Resources;
    using PdfSharpCore.Drawing;

    internal static class QrCodeImageExtensions
    {
        public static Bitmap ToBitmap(this NonEmptyText text)
        {
            if (text == null)
                throw new ArgumentNullException(StringTable.GetString48());

            var value = text.ToString();

            // QRCoder settings: error correction level M, no forced UTF-8 or BOM, default ECI,
            // requested version 5, and 6 pixels per module.
            using (var qrGenerator = new QRCoder.QRCodeGenerator())
            using (var qrImageObj = new QRCoder.QRCode(qrGenerator.CreateQrCode(value, QRCoder.QRCodeGenerator.ECCLevel.M, false, false, QRCoder.QRCodeGenerator.EciMode.Default, 5)))
                return qrImageObj.GetGraphic(6);
        }

        public static XImage ToPdfImage(this NonEmptyText text)
        {
            if (text == null)
                throw new ArgumentNullException(StringTable.GetString48());

            // XImage gets a factory and not a ready stream, so each call to it produces a new,
            // rewound BMP stream.
            return XImage.FromStream(() => text.ToBmpStream());
        }

        internal static MemoryStream ToBmpStream(this NonEmptyText text) {
            if (text == null)
                throw new ArgumentNullException(StringTable.GetString48());

            var qrImage = text.ToBitmap();
            var result = new MemoryStream();
            qrImage.Save(result, ImageFormat.Bmp);
            result.Seek(0, SeekOrigin.Begin); //Reset the position first...
            return result;
        }
    }
}
