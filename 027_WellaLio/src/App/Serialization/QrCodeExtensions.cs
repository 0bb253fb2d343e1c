/*
 * Renders a non-empty string as a QR code image, letting the encoder pick segment modes and the
 * smallest fitting version.
 */
using Conversions;

using Keys;

using Net.Codecrete.QrCodeGenerator;

using SixLabors.ImageSharp;

namespace App.Serialization;

internal static class QrCodeExtensions
{
    public static Image ToQrImage(this NonEmptyString value, int scale = 6, int border = 4)
    {
        if (value is null)
        {
            throw new ArgumentNullException(nameof(value));
        }

        // Medium error correction across versions 1 to 40; mask -1 lets the library choose, and
        // true allows raising error correction when the data still fits.
        var qr = QrCode.EncodeSegments(
            QrSegment.MakeSegments(value.ToString()),
            QrCode.Ecc.Medium,
            1,
            40,
            -1,
            true);

        return qr.ToImage(scale, border);
    }
}
