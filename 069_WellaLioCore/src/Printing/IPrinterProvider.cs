/*
 * Resolves a printer by name, or returns the default printer or its name.
 */
namespace WellaLio.Core.Printing
{
    public interface IPrinterProvider
    {
        PrinterName GetDefaultPrinterName();

        IPrinter GetDefaultPrinter();

        IPrinter GetPrinter(PrinterName printerName);
    }
}
