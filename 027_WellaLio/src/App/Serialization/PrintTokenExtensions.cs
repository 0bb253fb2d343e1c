using App.Printing;
using Keys;
using WellaLio.Core.Printing;
using WellaLio.Core.Printing.Models;

namespace App.Serialization;

/// <summary>
/// Adds the block that a token of a receipt text stands for to a document.
/// </summary>
internal static class PrintTokenExtensions
{
    public static void BuildFor<TBuilder>(this Token token, TextBuilder<TBuilder> builder)
        where TBuilder : TextBuilder<TBuilder>
    {
        if (token is null)
        {
            throw new ArgumentNullException(nameof(token));
        }

        if (builder is null)
        {
            throw new ArgumentNullException(nameof(builder));
        }

        // As the ESC/POS token renderer does: empty text prints nothing, a barcode without content or type (or with
        // a zero height) and a blank QR code are skipped, and other token types are ignored.
        switch (token)
        {
            case TextToken text:
                if (!string.IsNullOrEmpty(text.Content))
                {
                    builder.Add(text.Content, text.Format ?? TextFormats.None, text.Alignment ?? TextAlignment.Left);
                }

                break;
            case QrCodeToken qrCode:
                if (!string.IsNullOrWhiteSpace(qrCode.Content))
                {
                    builder.Add(new ReceiptDocumentQrCode(new NonEmptyString(qrCode.Content), TextAlignment.Center));
                }

                break;
            case BarcodeToken barcode:
                if (!string.IsNullOrWhiteSpace(barcode.Content) && barcode.Type is { } type && barcode.Height is not 0)
                {
                    builder.Add(new BarcodeReceiptDocumentBlock(new Barcode2(
                        barcode.Content,
                        type,
                        barcode.HriPosition ?? default,
                        barcode.Height,
                        barcode.ElementWidth ?? BarcodeElementWidth.Semithin)));
                }

                break;
            case LogoToken logo:
                builder.Add(new EscPosReceiptDocumentImage(logo.Address, logo.Size, logo.Alignment));
                break;
            case PageBreakToken:
                builder.Add(new PaperCutReceiptDocumentBlock());
                break;
        }
    }
}
