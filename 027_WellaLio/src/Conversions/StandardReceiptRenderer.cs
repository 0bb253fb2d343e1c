/*
 * Renders nonfiscal receipts. It picks a plain or watermarked buffer and adds the seller identity
 * when one is set. It then writes a blank line, a centered nonfiscal heading and the receipt's own
 * text before building the output.
 */
#nullable enable
using App.Printing;
using App.Serialization;
using WellaLio;
using WellaLio.Core.Printing;

namespace Conversions;

internal sealed class StandardReceiptRenderer : IdentityPrinterBase<LineFormat, NonfiscalReceipt>
{
    public StandardReceiptRenderer(LineFormat formattingParameters) : base(formattingParameters)
    {
    }

    public override PrintingOutput Render(NonfiscalReceipt receipt)
    {
        if (receipt is null)
        {
            throw new ArgumentNullException(nameof(receipt));
        }

        PrintingBuffer printingBuffer;

        // With the PriceInformation flag, the buffer carries the same centered Invalid watermark
        // line as the invalid receipt header. Otherwise it is a plain buffer of the same width.
        if (receipt.ContentFlags.HasFlag(NonfiscalReceiptContentFlags.PriceInformation))
        {
            var priceNotice = new TextElement(Resources.Invalid, TextFormats.None, TextAlignment.Center);

            PrintingObject watermarkPrintingObject = new PrintingLine(2, priceNotice);

            printingBuffer = new LimitedPrintingBuffer(watermarkPrintingObject, Options.CharactersPerLine);
        }
        else
        {
            printingBuffer = new PrintingBuffer(Options.CharactersPerLine);
        }

        if (receipt.Identity is not null)
        {
            PrintIdentity(printingBuffer, receipt.Identity);
        }

        // Two line breaks after the heading separate it from the receipt text.
        printingBuffer
            .AddText(Resources.EmptyLine, TextFormats.None, TextAlignment.Left)
            .AddText(Resources.Nonfiscal + Environment.NewLine + Environment.NewLine, TextFormats.None, TextAlignment.Center)
            .PrintText(receipt.Text, TextStyleMap.ReceiptText);

        return printingBuffer.Build();
    }
}
