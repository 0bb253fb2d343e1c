using System.Collections.Generic;

namespace WellaLio.Core.Printing
{
    public sealed class PdfPrintingOptions : PrintingOptions
    {
        public PdfPrintingOptions()
        {
        }

        private PdfPrintingOptions(IDictionary<string, string> options) : base(options)
        {
        }

        /// <summary>
        /// Opens the drawer of the cash register's POS printer when the receipt is printed to PDF.
        /// </summary>
        public bool? OpenDrawer
        {
            get => GetNullableBooleanValue(nameof(OpenDrawer));
            set => SetValue(nameof(OpenDrawer), value);
        }
    }
}
