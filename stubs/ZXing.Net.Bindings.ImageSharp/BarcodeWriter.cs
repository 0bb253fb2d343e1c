// Stand-in for the unserved package ZXing.Net.Bindings.ImageSharp: only the members the WellaLio core calls.
// ZXing.Net encodes the barcode; the renderer paints its module matrix into an ImageSharp image.
using SixLabors.ImageSharp;
using SixLabors.ImageSharp.PixelFormats;
using ZXing.Common;
using ZXing.Rendering;

namespace ZXing.ImageSharp;

public class BarcodeWriter<TPixel> : ZXing.BarcodeWriter<Image<TPixel>>
    where TPixel : unmanaged, IPixel<TPixel>
{
    public BarcodeWriter()
    {
        Renderer = new ImageSharpRenderer<TPixel>();
    }
}

public sealed class ImageSharpRenderer<TPixel> : IBarcodeRenderer<Image<TPixel>>
    where TPixel : unmanaged, IPixel<TPixel>
{
    public Image<TPixel> Render(BitMatrix matrix, BarcodeFormat format, string content)
    {
        return Render(matrix, format, content, null);
    }

    public Image<TPixel> Render(BitMatrix matrix, BarcodeFormat format, string content, EncodingOptions options)
    {
        TPixel dark = Color.Black.ToPixel<TPixel>();
        TPixel light = Color.White.ToPixel<TPixel>();
        var image = new Image<TPixel>(matrix.Width, matrix.Height);
        for (int y = 0; y < matrix.Height; y++)
        {
            for (int x = 0; x < matrix.Width; x++)
            {
                image[x, y] = matrix[x, y] ? dark : light;
            }
        }
        return image;
    }
}
