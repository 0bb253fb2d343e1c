using System;

using WellaLio.Core.Data;

using PrintingSettings = WellaLio.Infrastructure.Printing.Configuration;

namespace WellaLio.Configuration
{
    /// <summary>
    /// Receipt printer options. The logo, QR code and drawer objects are created once here and
    /// edited in place, because their properties are get-only.
    /// </summary>
    public sealed class PosPrinterConfiguration
    {
        private const string DefaultCodePageName = "ibm852";
        private const uint DefaultCharactersPerLine = 42;
        private const byte DefaultCodePageTableNumber = 18;

        private uint charactersPerLine;
        private string codePageName;

        /// <summary>
        /// Defaults are assigned through the setters, so they pass the same checks as values set by
        /// callers.
        /// </summary>
        public PosPrinterConfiguration()
        {
            CodePageName = DefaultCodePageName;
            CodePageTableNumber = DefaultCodePageTableNumber;
            CharactersPerLine = DefaultCharactersPerLine;
            Logo = new PosPrinterLogoConfiguration();
            QrCode = new PosPrinterQrCodeConfiguration();
            Drawer = new PosPrinterDrawerConfiguration();
        }

        public string CodePageName
        {
            get => codePageName;
            set
            {
                if (String.IsNullOrWhiteSpace(value))
                {
                    throw new ArgumentException("Hodnota nesmie byť prázdna", nameof(value));
                }

                codePageName = value;
            }
        }

        /// <summary>
        /// Not validated; any byte, including 0, is passed on unchanged.
        /// </summary>
        public byte CodePageTableNumber { get; set; }

        public uint CharactersPerLine
        {
            get => charactersPerLine;
            set
            {
                if (value == 0)
                {
                    throw new ArgumentOutOfRangeException(nameof(value));
                }

                charactersPerLine = value;
            }
        }

        /// <summary>
        /// Unlike CharactersPerLine, zero is accepted here.
        /// </summary>
        public uint FeedLinesCount { get; set; }

        public bool UseCondensedFont { get; set; }

        public PosPrinterLogoConfiguration Logo { get; }
        public PosPrinterQrCodeConfiguration QrCode { get; }
        public PosPrinterDrawerConfiguration Drawer { get; }

        /// <summary>
        /// Copies plain values, then binds into the nested settings objects that settings already
        /// holds. Logo and QR code binding throw ArgumentNullException if theirs is null.
        /// </summary>
        internal void BindTo(PrintingSettings.PosPrinterSettings settings)
        {
            if (settings is null)
            {
                throw new ArgumentNullException(nameof(settings));
            }

            settings.CharactersPerLine = CharactersPerLine;
            settings.CodePageName = CodePageName;
            settings.CodePageTableNumber = CodePageTableNumber;
            settings.FeedLinesCount = FeedLinesCount;
            settings.UseCondensedFont = UseCondensedFont;

            Logo.BindTo(settings.Logo);
            QrCode.BindTo(settings.QrCode);
            Drawer.BindTo(settings.Drawer);
        }
    }
}
