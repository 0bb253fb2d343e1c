using App.Printing;
using App.Serialization;
using WellaLio.Core.Printing;

namespace Conversions;

/// <summary>
/// A buffer that cuts text into lines of the line width and adds the watermark after every
/// <see cref="PrintingObject.Interval"/> lines, then starts counting again. Other blocks (codes,
/// images, cuts) and the watermark itself are not counted.
/// </summary>
internal sealed class LimitedPrintingBuffer : PrintingBuffer
{
    private readonly PrintingObject watermark;
    private int remainingLines;

    public LimitedPrintingBuffer(PrintingObject watermark, int charactersPerLine)
        : base(charactersPerLine)
    {
        this.watermark = watermark ?? throw new ArgumentNullException(nameof(watermark));
        remainingLines = watermark.Interval;
    }

    public override PrintingBuffer Add(IReceiptDocumentBlock block)
    {
        if (block is not TextElement text)
        {
            return base.Add(block);
        }

        // Double-width text fits half as many characters on a line; an empty text is one empty line.
        int width = text.Format.HasFlag(TextFormats.DoubleWidth) ? Math.Max(CharactersPerLine / 2, 1) : CharactersPerLine;
        int offset = 0;

        do
        {
            string chunk = text.Text.Substring(offset, Math.Min(text.Text.Length - offset, width));
            base.Add(text with { Text = chunk });
            OnLineAdded();
            offset += chunk.Length;
        }
        while (offset < text.Text.Length);

        return this;
    }

    private void OnLineAdded()
    {
        remainingLines--;

        if (remainingLines == 0)
        {
            base.Add(watermark.Block);
            remainingLines = watermark.Interval;
        }
    }
}
