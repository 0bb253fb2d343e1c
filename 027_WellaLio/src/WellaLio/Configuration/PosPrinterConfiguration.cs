/*
 * Holds the receipt printer's options, with defaults exposed as constants and setters that reject
 * a blank code page name or zero characters per line. The copy constructor gives the new instance
 * its own Logo, QrCode and Drawer records, so changing a copy's sections leaves the source
 * untouched. BindTo pushes everything into the printing layer's PosPrinterSettings, converting
 * where the types differ. It then hands the nested Logo, QrCode and Drawer sub-objects of those
 * settings to each section's own BindTo.
 */
using System;

using WellaLio.Core.Data;

using PrintingSettings = WellaLio.Infrastructure.Printing.Configuration;

namespace WellaLio.Configuration
{
    public sealed record PosPrinterConfiguration
    {
        public const string DefaultCodePageName = "ibm852";
        public const uint DefaultCharactersPerLine = 42;
        public const byte DefaultCodePageTableNumber = 18;
        public const int DefaultFeedLineCount = 0;
        public const EscPosFont DefaultFont = EscPosFont.FontA;
        public const bool DefaultAllowInversion = true;
        public const PosPrinterConnection DefaultConnection = PosPrinterConnection.Internal;

        private uint charactersPerLine;
        private string codePageName;

        /// <summary>
        /// Defaults go through the property setters, so the same validation applies as for later
        /// assignments.
        /// </summary>
        public PosPrinterConfiguration()
        {
            CodePageName = DefaultCodePageName;
            CodePageTableNumber = DefaultCodePageTableNumber;
            CharactersPerLine = DefaultCharactersPerLine;
            Connection = DefaultConnection;
            FeedLinesCount = DefaultFeedLineCount;
            Font = DefaultFont;
            AllowInversion = DefaultAllowInversion;
            Logo = new PosPrinterLogoConfiguration();
            QrCode = new PosPrinterQrCodeConfiguration();
            Drawer = new PosPrinterDrawerConfiguration();
        }

        /// <summary>
        /// Scalar values are copied directly. The `with { }` clones are separate record instances,
        /// and these records hold only bools, bytes and enums, so nothing is shared with the
        /// source.
        /// </summary>
        public PosPrinterConfiguration(PosPrinterConfiguration configuration)
        {
            if (configuration is null)
            {
                throw new ArgumentNullException(nameof(configuration));
            }

            Connection = configuration.Connection;
            CodePageName = configuration.CodePageName;
            CodePageTableNumber = configuration.CodePageTableNumber;
            CharactersPerLine = configuration.CharactersPerLine;
            FeedLinesCount = configuration.FeedLinesCount;
            Font = configuration.Font;
            AllowInversion = configuration.AllowInversion;
            Logo = configuration.Logo with { };
            QrCode = configuration.QrCode with { };
            Drawer = configuration.Drawer with { };
        }

        public PosPrinterConnection Connection { get; set; }

        /// <summary>
        /// Null, empty or whitespace-only names throw; because both constructors assign through
        /// this setter, a constructed instance never holds null here.
        /// </summary>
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

        public byte CodePageTableNumber { get; set; }

        /// <summary>
        /// Only zero is rejected; every positive uint is accepted.
        /// </summary>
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
        /// Unlike CharactersPerLine, zero is accepted here, and so are negative counts.
        /// </summary>
        public int FeedLinesCount { get; set; }

        public EscPosFont Font { get; set; }

        public bool AllowInversion { get; set; }

        public PosPrinterLogoConfiguration Logo { get; set; }
        public PosPrinterQrCodeConfiguration QrCode { get; set; }
        public PosPrinterDrawerConfiguration Drawer { get; set; }

        /// <summary>
        /// Logo, QrCode and Drawer must be non-null here, because their BindTo is called
        /// unconditionally; their setters do not enforce that.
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
            // Negative counts become zero before the uint cast, so no negative value reaches it:
            // -3 gives Math.Max(-3, 0) = 0 and then 0u, while 5 gives 5u.
            settings.FeedLinesCount = (uint)Math.Max(FeedLinesCount, 0);
            settings.Font = Font.ToPrintingEscPosFont();
            settings.AllowInversion = AllowInversion;

            Logo.BindTo(settings.Logo);
            QrCode.BindTo(settings.QrCode);
            Drawer.BindTo(settings.Drawer);
        }
    }
}
