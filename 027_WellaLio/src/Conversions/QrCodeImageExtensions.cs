/*
 * Renders a QR code as a square RGB image and returns it to the caller, who must dispose it. The
 * canvas is first filled with the background colour. Then each dark module is painted as a
 * scale-by-scale square, shifted inward by the border, which is counted in modules. The
 * two-argument overload draws black on white.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using Messages;
using Net.Codecrete.QrCodeGenerator;
using SixLabors.ImageSharp;
using SixLabors.ImageSharp.PixelFormats;
using SixLabors.ImageSharp.Processing;

namespace Conversions;

[SuppressMessage("Design", "CA1062:Validate arguments of public methods", Justification = "<Pending>")]
internal static class QrCodeImageExtensions
{
    internal static Image ToImage(this QrCode qrCode, int scale, int border, Color foreground, Color background)
    {
        if (scale <= 0)
        {
            throw new ArgumentOutOfRangeException(Strings.kF(), Strings.kf());
        }
        if (border < 0)
        {
            throw new ArgumentOutOfRangeException(Strings.kG(), Strings.kf());
        }
        int moduleCount = qrCode.Size;
        // The border is added on both sides before scaling. For example, 21 modules with border 4
        // at scale 6 give (21 + 8) * 6 = 174 pixels per side.
        int dimension = (moduleCount + border * 2) * scale;
        // Sides above 32767 pixels are rejected, and the error is reported against the same
        // parameter name as the scale check.
        if (dimension > 32767)
        {
            throw new ArgumentOutOfRangeException(Strings.kF(), Strings.kg());
        }
        Image<Rgb24> image = new Image<Rgb24>(dimension, dimension, background.ToPixel<Rgb24>());
        image.Mutate(delegate (IImageProcessingContext ctx)
        {
            for (int y = 0; y < moduleCount; y++)
            {
                for (int x = 0; x < moduleCount; x++)
                {
                    // Light modules are skipped because the background fill already covers them.
                    if (qrCode.GetModule(x, y))
                    {
                        ctx.FillRectangleCore(foreground, new Rectangle((x + border) * scale, (y + border) * scale, scale, scale));
                    }
                }
            }
        });
        return image;
    }

    public static Image ToImage(this QrCode qrCode, int scale, int border)
    {
        return ToImage(qrCode, scale, border, Color.Black, Color.White);
    }

    /// <summary>
    /// Paints the rectangle in one colour.
    /// </summary>
    private static IImageProcessingContext FillRectangleCore(this IImageProcessingContext context, Color color, Rectangle rectangle)
    {
        // Converting the colour once outside the row callback lets every row inside the rectangle
        // be filled with the same vector.
        System.Numerics.Vector4 value = color.ToPixel<RgbaVector>().ToVector4();
        return context.ProcessPixelRowsAsVector4(row => row.Fill(value), rectangle);
    }
}
