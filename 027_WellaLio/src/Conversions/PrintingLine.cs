using App.Printing;

namespace Conversions;

/// <summary>
/// A line of text repeated after every <paramref name="interval"/> lines, such as the watermark of
/// an invalid receipt.
/// </summary>
internal sealed class PrintingLine : PrintingObject
{
    private readonly int interval;
    private readonly TextElement text;

    public PrintingLine(int interval, TextElement text)
    {
        if (interval <= 0)
        {
            throw new ArgumentOutOfRangeException(nameof(interval));
        }

        this.interval = interval;
        this.text = text ?? throw new ArgumentNullException(nameof(text));
    }

    public override int Interval => interval;

    public override IReceiptDocumentBlock Block => text;
}
