/*
 * Renders a barcode model as a PdfSharpCore image. The model's type is mapped to a ZXing linear
 * format, and ZXing's ImageSharp writer draws the content at the requested pixel width and
 * truncated point height. Optional white padding is then added, and BitmapExtensions converts the
 * result for PDF.
 */
using System;

using SixLabors.ImageSharp;
using SixLabors.ImageSharp.Processing;
using SixLabors.ImageSharp.PixelFormats;

using ZXing;
using ZXing.Common;
using ZXing.ImageSharp;

using PdfSharpCore.Drawing;

namespace Conversions;

static class BarcodeExtensions
{
    public static XImage ToBarcodeImage(this App.Serialization.Barcode2 barcode, int pixelColumns, int margin = 0)
    {
        // An unmapped type throws here, before anything is drawn.
        var format = ToBarcodeFormat(barcode.Type);

        // The height casts the point value to int, so 40.9 becomes 40.
        var writer = new ZXing.ImageSharp.BarcodeWriter<La32>
        {
            Format = format,
            Options = new EncodingOptions
            {
                Height = (int)barcode.HeightInPdfPoints,
                Width = pixelColumns
            }
        };

        var image = writer.Write(barcode.Content);

        if (margin > 0)
        {
            // The canvas grows by margin on each side and the new area is filled white: 200×40
            // with margin 5 becomes 210×50.
            image.Mutate(x => x.Pad(image.Width + margin * 2, image.Height + margin * 2, Color.White));
        }

        return image.ToPdfImage();
    }

    /// <summary>
    /// Only the linear formats listed are mapped; any other type throws rather than falling
    /// back to a default.
    /// </summary>
    static BarcodeFormat ToBarcodeFormat(this WellaLio.Core.Printing.Models.BarcodeType type) => type switch
    {
        WellaLio.Core.Printing.Models.BarcodeType.EAN8 => ZXing.BarcodeFormat.EAN_8,
        WellaLio.Core.Printing.Models.BarcodeType.EAN13 => ZXing.BarcodeFormat.EAN_13,
        WellaLio.Core.Printing.Models.BarcodeType.Code39 => ZXing.BarcodeFormat.CODE_39,
        WellaLio.Core.Printing.Models.BarcodeType.Code93 => ZXing.BarcodeFormat.CODE_93,
        WellaLio.Core.Printing.Models.BarcodeType.Code128 => ZXing.BarcodeFormat.CODE_128,
        WellaLio.Core.Printing.Models.BarcodeType.Itf14 => ZXing.BarcodeFormat.ITF,
        _ => throw new NotImplementedException(Messages.Strings.UnsupportedBarcodeTypePrefix() + type + Messages.Strings.UnsupportedBarcodeTypeSuffix()),
    };
}
