using WellaLio.Core.Printing;
using IPrinter = App.Serialization.IPrinter;

namespace WellaLio;

/// <summary>
/// The client's printers by name, and the name of the default one.
/// </summary>
internal abstract class PrinterProvider
{
    public abstract PrinterName DefaultPrinterName { get; }

    public abstract IPrinter GetPrinter(PrinterName value);

    /// <summary>The default printer.</summary>
    public IPrinter GetPrinter() => GetPrinter(DefaultPrinterName);

    /// <summary>The named printer, or the default one when no name is given.</summary>
    public IPrinter GetCachedOrDefaultPrinter(PrinterName? name = null) => GetPrinter(name ?? DefaultPrinterName);
}
