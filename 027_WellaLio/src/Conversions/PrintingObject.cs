using App.Printing;

namespace Conversions;

/// <summary>
/// A block that a <see cref="LimitedPrintingBuffer"/> repeats through the document, once after every
/// <see cref="Interval"/> lines of text.
/// </summary>
internal abstract class PrintingObject
{
    public abstract int Interval { get; }

    public abstract IReceiptDocumentBlock Block { get; }
}
