/*
 * Carries the POS printer settings. The constructor copies the code page, line and font settings,
 * plus the logo, QR code and drawer sections, from a PosPrinterConfiguration. BindTo writes the
 * set values back after a validity check and then hands off to the three child objects. Two font
 * fields exist side by side, Font and the obsolete UseCondensedFont flag, and BindTo reconciles
 * them.
 */
using System;
using WellaLio.Validation;

namespace WellaLio.Configuration.DTOs
{
    public sealed class ClientPrintersPosPrinterConfigurationDTO : ValidatableObject
    {
        public ClientPrintersPosPrinterConfigurationDTO()
            : base(ClientPrintersPosPrinterConfigurationDTOValidator.Instance)
        {
        }

        public ClientPrintersPosPrinterConfigurationDTO(PosPrinterConfiguration configuration)
            : this()
        {
            if (configuration == null)
                throw new ArgumentNullException(nameof(configuration));

            CodePageName = configuration.CodePageName;
            CodePageTableNumber = configuration.CodePageTableNumber;
            CharactersPerLine = configuration.CharactersPerLine;
            FeedLinesCount = configuration.FeedLinesCount;
#pragma warning disable CS0618
            Font = configuration.Font;
#pragma warning restore CS0618
            // The legacy flag mirrors the font: it is true exactly when the source font is FontB.
            UseCondensedFont = configuration.Font == EscPosFont.FontB;
            AllowInversion = configuration.AllowInversion;
            Logo = new ClientPrintersPosPrinterLogoConfigurationDTO(configuration.Logo);
            QrCode = new ClientPrintersPosPrinterQrCodeConfigurationDTO(configuration.QrCode);
            Drawer = new ClientPrintersPosPrinterDrawerConfigurationDTO(configuration.Drawer);
        }

        public string CodePageName { get; set; }
        /// <summary>
        /// These nullable types are narrow. A table number must fit in a byte (0–255), and
        /// characters per line cannot be negative.
        /// </summary>
        public byte? CodePageTableNumber { get; set; }
        public uint? CharactersPerLine { get; set; }
        public int? FeedLinesCount { get; set; }
        [Obsolete("Use Font property. Replace true with FontB; false with FontA.")]
        public bool? UseCondensedFont { get; set; }
        public EscPosFont? Font { get; set; }
        public bool? AllowInversion { get; set; }
        public ClientPrintersPosPrinterLogoConfigurationDTO Logo { get; set; }
        public ClientPrintersPosPrinterQrCodeConfigurationDTO QrCode { get; set; }
        public ClientPrintersPosPrinterDrawerConfigurationDTO Drawer { get; set; }

        internal void BindTo(PosPrinterConfiguration configuration)
        {
            if (configuration == null)
                throw new ArgumentNullException(nameof(configuration));

            EnsureValidity();

            if (CodePageName != null)
                configuration.CodePageName = CodePageName;

            if (CodePageTableNumber.HasValue)
                configuration.CodePageTableNumber = CodePageTableNumber.Value;

            if (CharactersPerLine.HasValue)
                configuration.CharactersPerLine = CharactersPerLine.Value;

            if (FeedLinesCount.HasValue)
                configuration.FeedLinesCount = FeedLinesCount.Value;

            if (Font.HasValue)
                configuration.Font = Font.Value;

            // The legacy flag is applied after Font and can override it: Font = FontA with
            // UseCondensedFont = true binds FontB, while any other explicit Font wins. A false or
            // null flag never changes the font.
            if (UseCondensedFont == true && (!Font.HasValue || Font.Value == EscPosFont.FontA))
                configuration.Font = EscPosFont.FontB;

            if (AllowInversion.HasValue)
                configuration.AllowInversion = AllowInversion.Value;

            // Child sections are bound after the scalar fields, and a null child leaves its
            // section of the configuration unchanged.
            Logo?.BindTo(configuration.Logo);
            QrCode?.BindTo(configuration.QrCode);
            Drawer?.BindTo(configuration.Drawer);
        }
    }
}
