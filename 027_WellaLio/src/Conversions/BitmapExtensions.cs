/*
 * Converts an ImageSharp image to a PdfSharpCore XImage by encoding it in memory as an 8-bit BMP.
 */
using System.IO;

using SixLabors.ImageSharp;
using SixLabors.ImageSharp.Processing;
using SixLabors.ImageSharp.Formats.Bmp;

using PdfSharpCore.Drawing;

namespace Conversions;

static class BitmapExtensions
{
    public static XImage ToPdfImage(this SixLabors.ImageSharp.Image image)
    {
        using var imageMemoryStream = new MemoryStream();

        var encoder = new BmpEncoder
        {
            BitsPerPixel = BmpBitsPerPixel.Pixel8,
            SupportTransparency = false
        };

        // Turns the caller's image black and white in place before it is saved.
        image.Mutate(context => context.BlackWhite());
        image.Save(imageMemoryStream, encoder);
        // Rewinds so XImage reads the bitmap from its start.
        imageMemoryStream.Seek(0, SeekOrigin.Begin);

        return XImage.FromStream(() => imageMemoryStream);
    }
}
