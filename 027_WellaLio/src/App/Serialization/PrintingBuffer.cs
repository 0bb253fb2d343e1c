using App.Printing;
using Keys;
using WellaLio.Core.Printing;

namespace App.Serialization;

/// <summary>
/// The document of a receipt being laid out for a printer that prints <see cref="CharactersPerLine"/> characters on
/// a line: lines of text, two-column lines, QR codes and barcodes.
/// </summary>
internal class PrintingBuffer : TextBuilder<PrintingBuffer>
{
    public PrintingBuffer(int charactersPerLine)
    {
        if (charactersPerLine <= 0)
        {
            throw new ArgumentOutOfRangeException(nameof(charactersPerLine));
        }

        CharactersPerLine = charactersPerLine;
    }

    public int CharactersPerLine { get; }

    /// <summary>Adds an empty line.</summary>
    public PrintingBuffer AddEmptyLine() => Add(string.Empty, TextFormats.None, TextAlignment.Left);

    /// <summary>Adds an empty line.</summary>
    public PrintingBuffer AddText() => AddEmptyLine();

    public PrintingBuffer AddText(string text, TextFormats format, TextAlignment alignment) => Add(text, format, alignment);

    /// <summary>
    /// Adds a line with <paramref name="left"/> at its start and <paramref name="right"/> at its end. When both do
    /// not fit on one line, the right text goes on the next line, aligned to the right.
    /// </summary>
    public PrintingBuffer AddText(string left, string right, TextFormats format) => AddText(left, ' ', right, format);

    /// <summary>
    /// Adds a line with <paramref name="left"/> at its start and <paramref name="right"/> at its end, the space
    /// between them filled with <paramref name="fill"/>. When both do not fit on one line (with one fill character
    /// between them), the right text goes on the next line, aligned to the right.
    /// </summary>
    public PrintingBuffer AddText(string left, char fill, string right, TextFormats format)
    {
        left ??= string.Empty;
        right ??= string.Empty;

        // Double-width text fits half as many characters on a line.
        int width = format.HasFlag(TextFormats.DoubleWidth) ? Math.Max(CharactersPerLine / 2, 1) : CharactersPerLine;
        int gap = width - left.Length - right.Length;
        if (gap >= 1 || left.Length == 0 || right.Length == 0)
        {
            return Add(left + new string(fill, Math.Max(gap, 0)) + right, format, TextAlignment.Left);
        }

        Add(left, format, TextAlignment.Left);
        return Add(right, format, TextAlignment.Right);
    }

    public PrintingBuffer AddQrCode(string content, TextAlignment alignment) =>
        Add(new ReceiptDocumentQrCode(new NonEmptyString(content), alignment));

    public PrintingBuffer AddBarcode(Barcode2 barcode) =>
        Add(new BarcodeReceiptDocumentBlock(barcode ?? throw new ArgumentNullException(nameof(barcode))));

    /// <summary>
    /// Adds the content as a Code 128 barcode, its text printed below it when
    /// <paramref name="printContent"/> is set.
    /// </summary>
    public PrintingBuffer AddBarcode(string content, bool printContent) =>
        AddBarcode(new Barcode2(content, WellaLio.Core.Printing.Models.BarcodeType.Code128,
            printContent ? WellaLio.Core.Printing.Models.BarcodeHriPosition.Below : WellaLio.Core.Printing.Models.BarcodeHriPosition.None));

    /// <summary>The values of the receipt record that go with the print data.</summary>
    public IReadOnlyDictionary<string, string?> Properties => properties;

    private readonly Dictionary<string, string?> properties = new();

    public PrintingBuffer AddProperties(IReadOnlyDictionary<string, string?> values)
    {
        foreach (KeyValuePair<string, string?> value in values)
        {
            properties[value.Key] = value.Value;
        }

        return this;
    }

    /// <summary>The title that goes with the print data.</summary>
    public string? Title { get; private set; }

    public PrintingBuffer SetTitle(string title)
    {
        Title = title;
        return this;
    }

    /// <summary>The document laid out so far.</summary>
    public ReceiptDocumentFragment Build() => new(Blocks);
}
