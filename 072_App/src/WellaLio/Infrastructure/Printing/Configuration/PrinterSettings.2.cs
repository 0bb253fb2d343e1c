/*
 * Abstract base for printer settings that adds one flag, PrintReceiptIdBarcode, to every derived
 * settings class such as PosPrinterSettings; it starts false because the constructor sets nothing.
 */
namespace WellaLio.Infrastructure.Printing.Configuration
{
    public abstract class PrinterSettings
    {
        private bool printReceiptIdBarcode;

        protected PrinterSettings()
        {
        }

        public bool PrintReceiptIdBarcode
        {
            get => printReceiptIdBarcode;
            set => printReceiptIdBarcode = value;
        }
    }
}
