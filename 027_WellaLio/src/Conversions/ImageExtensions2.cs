/*
 * Draws text as a QR code image and converts it to a PDF image. The ImageSharp image is disposed
 * once it has been converted.
 */
using App.Serialization;
using Keys;
using PdfSharpCore.Drawing;

namespace Conversions;

internal static class ImageExtensions2
{
    public static XImage ToXImage(this NonEmptyString value)
    {
        XImage result;
        using (SixLabors.ImageSharp.Image image = App.Serialization.QrCodeExtensions.ToQrImage(value, 6, 4))
        {
            result = BitmapExtensions.ToPdfImage(image);
        }

        return result;
    }
}
