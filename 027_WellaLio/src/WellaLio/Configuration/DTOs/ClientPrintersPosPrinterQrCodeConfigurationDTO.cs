/*
 * Carries QR code settings as nullable values and converts them to the runtime QR code
 * configuration, substituting defaults for any that are unset. The three constructors start empty,
 * copy another DTO for DeepClone, or copy a runtime configuration. The empty and
 * runtime-configuration paths give the base class the shared QrCodeValidator.
 */
using System;
using WellaLio.Validation;
using ReceiptMapping;

namespace WellaLio.Configuration.DTOs;

public sealed class ClientPrintersPosPrinterQrCodeConfigurationDTO : ValidatableObject, IDeepCloneable<ClientPrintersPosPrinterQrCodeConfigurationDTO>, IDeepCloneable
{
    public ClientPrintersPosPrinterQrCodeConfigurationDTO()
        : base(QrCodeValidator.Instance)
    {
    }

    public ClientPrintersPosPrinterQrCodeConfigurationDTO(ClientPrintersPosPrinterQrCodeConfigurationDTO dto)
        : base(dto)
    {
        if (dto == null)
            throw new ArgumentNullException(nameof(dto));

        Mode = dto.Mode;
        EnableMargin = dto.EnableMargin;
    }

    public ClientPrintersPosPrinterQrCodeConfigurationDTO(PosPrinterQrCodeConfiguration configuration)
        : this()
    {
        if (configuration == null)
            throw new ArgumentNullException(nameof(configuration));

        Mode = configuration.Mode;
        EnableMargin = configuration.EnableMargin;
    }

    public EscPosQrCodeMode? Mode { get; set; }

    public bool? EnableMargin { get; set; }

    internal PosPrinterQrCodeConfiguration ToConfiguration()
    {
        // Validity is checked before the defaults fill in, so the mode rule applies to the value
        // set here, not to DefaultMode.
        EnsureValidity();

        PosPrinterQrCodeConfiguration posPrinterQrCodeConfiguration = new PosPrinterQrCodeConfiguration();
        posPrinterQrCodeConfiguration.EnableMargin = EnableMargin ?? PosPrinterQrCodeConfiguration.DefaultEnableMargin;
        posPrinterQrCodeConfiguration.Mode = Mode ?? PosPrinterQrCodeConfiguration.DefaultMode;
        return posPrinterQrCodeConfiguration;
    }

    public ClientPrintersPosPrinterQrCodeConfigurationDTO DeepClone()
    {
        return new ClientPrintersPosPrinterQrCodeConfigurationDTO(this);
    }

    /// <summary>
    /// This explicit non-generic form returns the same typed clone, as an object.
    /// </summary>
    object IDeepCloneable.DeepClone()
    {
        return DeepClone();
    }
}
