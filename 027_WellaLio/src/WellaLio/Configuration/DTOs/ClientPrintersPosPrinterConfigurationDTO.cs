/*
 * Carries a client's receipt printer settings as nullable values plus nested logo, QR code and
 * drawer DTOs, and turns them into a PosPrinterConfiguration. The parameterless constructor
 * attaches the shared POS validator and creates empty nested DTOs. The copy constructor
 * deep-clones the nested ones, and the configuration constructor wraps each nested configuration
 * in a new DTO. ToPosPrinterConfiguration checks validity, reconciles the obsolete
 * UseCondensedFont flag with Font, and substitutes defaults for anything unset.
 */
using System;

using WellaLio.Validation;

using Utilities;

namespace WellaLio.Configuration.DTOs;

public sealed class ClientPrintersPosPrinterConfigurationDTO : ValidatableObject, IDeepCloneable<ClientPrintersPosPrinterConfigurationDTO>
{
    #region Lifecycle

    public ClientPrintersPosPrinterConfigurationDTO()
        : base(PosPrinterConfigurationValidator.Instance)
    {
        Logo = new ClientPrintersPosPrinterLogoConfigurationDTO();
        QrCode = new ClientPrintersPosPrinterQrCodeConfigurationDTO();
        Drawer = new ClientPrintersPosPrinterDrawerConfigurationDTO();
    }

    public ClientPrintersPosPrinterConfigurationDTO(ClientPrintersPosPrinterConfigurationDTO dto)
        : base(dto)
    {
        if (dto == null) {
            throw new ArgumentNullException(nameof(dto));
        }

        Connection = dto.Connection;
        CodePageName = dto.CodePageName;
        CodePageTableNumber = dto.CodePageTableNumber;
        CharactersPerLine = dto.CharactersPerLine;
        FeedLinesCount = dto.FeedLinesCount;
        Font = dto.Font;
        // UseCondensedFont is derived from Font rather than copied from the source. It is true
        // only when Font is FontB and false otherwise, including when Font is null.
        UseCondensedFont = dto.Font == EscPosFont.FontB;
        AllowInversion = dto.AllowInversion;
        // Null nested DTOs stay null in the copy, while set ones are cloned so the copy can be
        // edited without touching the source.
        Logo = dto.Logo?.DeepClone();
        QrCode = dto.QrCode?.DeepClone();
        Drawer = dto.Drawer?.DeepClone();
    }

    public ClientPrintersPosPrinterConfigurationDTO(PosPrinterConfiguration configuration)
        : this()
    {
        if (configuration == null) {
            throw new ArgumentNullException(nameof(configuration));
        }

        Connection = configuration.Connection;
        CodePageName = configuration.CodePageName;
        CodePageTableNumber = configuration.CodePageTableNumber;
        CharactersPerLine = configuration.CharactersPerLine;
        FeedLinesCount = configuration.FeedLinesCount;
        Font = configuration.Font;
        UseCondensedFont = configuration.Font == EscPosFont.FontB;
        AllowInversion = configuration.AllowInversion;
        Logo = new ClientPrintersPosPrinterLogoConfigurationDTO(configuration.Logo);
        QrCode = new ClientPrintersPosPrinterQrCodeConfigurationDTO(configuration.QrCode);
        Drawer = new ClientPrintersPosPrinterDrawerConfigurationDTO(configuration.Drawer);
    }

    #endregion

    #region Public

    #region Properties

    public PosPrinterConnection? Connection { get; set; }

    public string? CodePageName { get; set; }

    public byte? CodePageTableNumber { get; set; }

    public uint? CharactersPerLine { get; set; }

    public int? FeedLinesCount { get; set; }

    [Obsolete("Use Font property. Replace true with FontB; false with FontA.")]
    public bool? UseCondensedFont { get; set; }

    public EscPosFont? Font { get; set; }

    public bool? AllowInversion { get; set; }

    public ClientPrintersPosPrinterLogoConfigurationDTO? Logo { get; set; }

    public ClientPrintersPosPrinterQrCodeConfigurationDTO? QrCode { get; set; }

    public ClientPrintersPosPrinterDrawerConfigurationDTO? Drawer { get; set; }

    #endregion

    #endregion
    #region Internal

    #region Methods

    internal PosPrinterConfiguration ToPosPrinterConfiguration()
    {
        EnsureValidity();

        var font = Font ?? PosPrinterConfiguration.DefaultFont;

        // The obsolete flag can only move the font to FontB. Font null with the flag true gives
        // FontB instead of DefaultFont, and Font FontA with the flag true also gives FontB. An
        // explicit FontB or any other font is kept whatever the flag says.
        if (UseCondensedFont == true &&
            (Font == null
             || Font == EscPosFont.FontA)) {

            font = EscPosFont.FontB;
        }

        var configuration = new PosPrinterConfiguration();

        configuration.Connection = Connection ?? PosPrinterConfiguration.DefaultConnection;
        // Unlike the other scalars, the code page name is resolved through Mask.NullOrEmpty
        // instead of the null-coalescing operator.
        configuration.CodePageName = Mask.NullOrEmpty(CodePageName, PosPrinterConfiguration.DefaultCodePageName);
        configuration.CodePageTableNumber = CodePageTableNumber ?? PosPrinterConfiguration.DefaultCodePageTableNumber;
        configuration.CharactersPerLine = CharactersPerLine ?? PosPrinterConfiguration.DefaultCharactersPerLine;
        configuration.FeedLinesCount = FeedLinesCount ?? PosPrinterConfiguration.DefaultFeedLineCount;
        configuration.Font = font;
        configuration.AllowInversion = AllowInversion ?? PosPrinterConfiguration.DefaultAllowInversion;
        // A null nested DTO, or a null result from its ToConfiguration, yields a freshly
        // constructed nested configuration. The returned configuration therefore always has a
        // logo, QR code and drawer object.
        configuration.Logo = Logo?.ToConfiguration() ?? new PosPrinterLogoConfiguration();
        configuration.QrCode = QrCode?.ToConfiguration() ?? new PosPrinterQrCodeConfiguration();
        configuration.Drawer = Drawer?.ToConfiguration() ?? new PosPrinterDrawerConfiguration();

        return configuration;
    }

    /// <summary>
    /// Delegates to the copy constructor, which clones the nested DTOs as well.
    /// </summary>
    public ClientPrintersPosPrinterConfigurationDTO DeepClone()
    {
        return new ClientPrintersPosPrinterConfigurationDTO(this);
    }

    object IDeepCloneable.DeepClone()
    {
        return DeepClone();
    }

    #endregion

    #endregion
}
