/*
 * Holds configuration for a point-of-sale printer: line width, code page name and table number,
 * feed line count, a condensed font flag, and nested logo, QR code and drawer settings. The three
 * nested objects are created once in the constructor and only exposed through getters, so callers
 * edit them in place rather than replacing them.
 */
namespace WellaLio.Infrastructure.Printing.Configuration
{
    using System;
    using App.Text;

    public sealed class PosPrinterSettings : PrinterSettings
    {
        private uint charactersPerLine;
        private string codePageName;
        private byte codePageTableNumber;
        private uint feedLinesCount;
        private bool useCondensedFont;
        private readonly PosPrinterLogoSettings logoSettings;
        private readonly PosPrinterQrCodeSettings qrCodeSettings;
        private readonly PosPrinterDrawerSettings drawerSettings;

        public PosPrinterSettings()
        {
            logoSettings = new PosPrinterLogoSettings();
            qrCodeSettings = new PosPrinterQrCodeSettings();
            drawerSettings = new PosPrinterDrawerSettings();
            // Defaults go through the properties, so the zero check below also runs on the default
            // width of 42.
            CharactersPerLine = 42;
            CodePageName = StringTable.GetString174();
            CodePageTableNumber = 18;
        }

        public string CodePageName
        {
            get => codePageName;
            set => codePageName = value;
        }

        public byte CodePageTableNumber
        {
            get => codePageTableNumber;
            set => codePageTableNumber = value;
        }

        public uint CharactersPerLine
        {
            get => charactersPerLine;
            set
            {
                // A width of zero throws and leaves the previous value in place; any positive uint
                // is accepted, with no upper limit.
                if (value == 0)
                    throw new ArgumentOutOfRangeException(StringTable.GetString26());

                charactersPerLine = value;
            }
        }

        public uint FeedLinesCount
        {
            get => feedLinesCount;
            set => feedLinesCount = value;
        }

        public bool UseCondensedFont
        {
            get => useCondensedFont;
            set => useCondensedFont = value;
        }

        public PosPrinterLogoSettings Logo => logoSettings;

        public PosPrinterQrCodeSettings QrCode => qrCodeSettings;

        public PosPrinterDrawerSettings Drawer => drawerSettings;
    }
}
