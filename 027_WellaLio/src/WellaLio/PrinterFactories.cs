using App.Printing;
using App.Printing2;
using EscPosRendering;
using Microsoft.Extensions.Logging;
using PdfSharpCore.Drawing;
using PdfSharpCore.Pdf;
using WellaLio.Configuration;
using WellaLio.Core.Data;
using WellaLio.Core.Printing;
using WellaLio.Infrastructure.Printing.Configuration;
using ConversionsPrinter = Conversions.IPrinter;
using PrintDocument = Conversions.PrintDocument;
using SerializationPrinter = App.Serialization.IPrinter;

namespace WellaLio;

/// <summary>
/// What the client's printer factory builds every named printer from: the printers configuration and the logger factory.
/// </summary>
internal sealed class PrinterConfigurationState
{
    public ILoggerFactory LoggerFactory { get; set; } = null!;

    public PrintersConfiguration PrintersSettings { get; set; } = null!;

    /// <summary>
    /// A named printer that lays receipts out by the configured layouts, renders them with the adapter made for
    /// the configuration and hands the result to <paramref name="printer"/>.
    /// </summary>
    public SerializationPrinter CreatePrinter(PrinterName name, Func<PrintersConfiguration, PrinterAdapter> createAdapter, ConversionsPrinter printer, PosPrinterConnection? connection)
        => new App.Printing.PosPrinter(name, new DocumentWriterFactoryProvider(PrintersSettings), createAdapter(PrintersSettings), printer, connection, LoggerFactory);
}

/// <summary>
/// Hands out the one adapter it was given, whatever the configuration.
/// </summary>
internal sealed class FixedPrinterProvider
{
    public PrinterAdapter Printer { get; set; } = null!;

    public PrinterAdapter GetPrinter(PrintersConfiguration configuration) => Printer;
}

/// <summary>
/// The ESC/POS adapter of a printer reached over the storage device (CHDU), with the options it was given.
/// </summary>
internal sealed class NetworkPrinterProvider
{
    public PrinterOptions Endpoint { get; set; } = null!;

    public PrinterAdapter GetNetworkPrinter(PrintersConfiguration configuration) => new EscPosStreamWriter(Endpoint);
}

/// <summary>
/// The adapters of the storages that only simulate a device: the ESC/POS adapter of the configuration for the
/// image storages, the test text adapter for the in-memory and Swissbit storages (whose default printer is PDF).
/// </summary>
internal sealed class DelegateCache
{
    public static DelegateCache Shared { get; } = new();

    public PrinterAdapter CreatePrinter(PrintersConfiguration configuration) => new EscPosStreamWriter(PrinterOptions.FromConfiguration(configuration));

    public PrinterAdapter CreateFallbackPrinter(PrintersConfiguration configuration) => new TextContent();
}

/// <summary>
/// The POS printer of a storage that only simulates a device: there is no printer behind it, so nothing is
/// printed, its status is not available and it opens no drawer.
/// </summary>
internal sealed class PrinterBridge : ConversionsPrinter
{
    public Task<PrintResult> PrintAsync(PrintDocument document, PrintingOptions options, CancellationToken cancellationToken = default) => Task.FromResult(new PrintResult(null));

    public Task<PrinterStatusInfo> GetPrinterStatusAsync(CancellationToken cancellationToken) => Task.FromResult(PrinterStatusInfo.NotAvailable);

    public Task<OpenDrawerResult> OpenDrawerAsync(DrawerPin? pin, CancellationToken cancellationToken) => Task.FromResult(new OpenDrawerResult(null));

    public Task CloseAsync(CancellationToken cancellationToken) => Task.CompletedTask;
}

/// <summary>
/// Maps the printers configuration to the page layout of the PDF documents.
/// </summary>
internal static class PrinterConfigurationMapper
{
    public static PageLayout Map(PrintersConfiguration printers) => PageLayout.FromSettings(new PdfPrinterSettings
    {
        PageSize = printers.Pdf.PageSize.ToPrintingPdfPageSize(),
        PageOrientation = printers.Pdf.PageOrientation.ToPrintingPdfPageOrientation(),
        OutputDirectory = printers.Pdf.OutputDirectory,
    });
}

/// <summary>
/// Renders a receipt document as a PDF document: its text lines in a monospace font, a separator as a dashed
/// line, a margin as an empty line, on as many pages of the layout as the lines take.
/// </summary>
internal sealed class PrinterProxy : PrinterAdapter
{
    private const int CharactersPerLine = 42;
    private const double Margin = 20;
    private static readonly XFont Font = new("DejaVu Sans Mono", 9, XFontStyle.Regular);
    private static readonly XFont BoldFont = new("DejaVu Sans Mono", 9, XFontStyle.Bold);
    private readonly PageLayout layout;

    public PrinterProxy(PageLayout layout)
    {
        this.layout = layout ?? throw new ArgumentNullException(nameof(layout));
    }

    public override PrinterTextInfo? Text => new PrinterTextInfo(PrinterTextLayout.Monospace, CharactersPerLine);

    public override PrintDocument Render(ReceiptDocumentFragment document)
    {
        var pdf = new PdfDocument();
        XGraphics? graphics = null;
        double y = 0, bottom = 0;

        foreach (IReceiptDocumentBlock block in document.Blocks)
        {
            (string Text, TextAlignment Alignment, bool Bold) line = block switch
            {
                TextElement text => (text.Text, text.Alignment, text.Format.HasFlag(TextFormats.Bold)),
                SeparatorLineReceiptDocumentBlock => (new string('-', CharactersPerLine), TextAlignment.Left, false),
                MarginReceiptDocumentBlock => (string.Empty, TextAlignment.Left, false),
                _ => (null!, TextAlignment.Left, false),
            };

            if (line.Text is null)
                continue;

            foreach (string text in line.Text.Split('\n'))
            {
                if (graphics is null || y + Font.Height > bottom)
                {
                    graphics?.Dispose();
                    PdfPage page = pdf.AddPage();
                    page.Size = layout.GetPageSize();
                    page.Orientation = layout.GetPageOrientation();
                    graphics = XGraphics.FromPdfPage(page);
                    y = Margin;
                    bottom = page.Height.Point - Margin;
                }

                string padded = line.Alignment switch
                {
                    TextAlignment.Center => text.PadLeft((CharactersPerLine + text.Length) / 2),
                    TextAlignment.Right => text.PadLeft(CharactersPerLine),
                    _ => text,
                };
                graphics.DrawString(padded.TrimEnd('\r'), line.Bold ? BoldFont : Font, XBrushes.Black, Margin, y, XStringFormats.TopLeft);
                y += Font.Height;
            }
        }

        graphics?.Dispose();
        return new PdfDocumentOutput(pdf, true, null);
    }
}
