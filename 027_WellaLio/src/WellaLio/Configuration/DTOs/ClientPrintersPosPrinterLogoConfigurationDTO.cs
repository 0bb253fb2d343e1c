/*
 * Holds logo settings (enabled flag, memory address, mode) as nullable values and converts them to
 * the runtime logo configuration. A DTO built empty or from a runtime configuration uses the
 * shared LogoValidator. ToConfiguration validates before reading the fields, and unset values fall
 * back to the configuration's defaults.
 */
using System;
using WellaLio.Validation;
using ReceiptMapping;
using WellaLio.Core.Printing.Models;

namespace WellaLio.Configuration.DTOs;

public sealed class ClientPrintersPosPrinterLogoConfigurationDTO : ValidatableObject, IDeepCloneable<ClientPrintersPosPrinterLogoConfigurationDTO>, IDeepCloneable
{
    public ClientPrintersPosPrinterLogoConfigurationDTO()
        : base(LogoValidator.Instance)
    {
    }

    public ClientPrintersPosPrinterLogoConfigurationDTO(ClientPrintersPosPrinterLogoConfigurationDTO dto)
        : base(dto)
    {
        if (dto == null)
            throw new ArgumentNullException(nameof(dto));

        Enabled = dto.Enabled;
        MemoryAddress = dto.MemoryAddress;
        Mode = dto.Mode;
    }

    /// <summary>
    /// Goes through the parameterless constructor first, so the base class receives the logo
    /// validator.
    /// </summary>
    public ClientPrintersPosPrinterLogoConfigurationDTO(PosPrinterLogoConfiguration configuration)
        : this()
    {
        if (configuration == null)
            throw new ArgumentNullException(nameof(configuration));

        Enabled = configuration.Enabled;
        MemoryAddress = configuration.MemoryAddress;
        Mode = configuration.Mode;
    }

    public bool? Enabled { get; set; }

    /// <summary>
    /// Null means use the default; when set, the validator rejects 0, so valid values run from 1 to
    /// 255.
    /// </summary>
    public byte? MemoryAddress { get; set; }

    public EscPosLogoMode? Mode { get; set; }

    internal PosPrinterLogoConfiguration ToConfiguration()
    {
        // Runs before the defaults are substituted, so the rules see only the values actually set
        // on this DTO.
        EnsureValidity();

        PosPrinterLogoConfiguration posPrinterLogoConfiguration = new PosPrinterLogoConfiguration();
        posPrinterLogoConfiguration.Enabled = Enabled ?? PosPrinterLogoConfiguration.DefaultEnabled;
        posPrinterLogoConfiguration.MemoryAddress = MemoryAddress ?? PosPrinterLogoConfiguration.DefaultMemoryAddress;
        posPrinterLogoConfiguration.Mode = Mode ?? PosPrinterLogoConfiguration.DefaultMode;
        return posPrinterLogoConfiguration;
    }

    public ClientPrintersPosPrinterLogoConfigurationDTO DeepClone()
    {
        return new ClientPrintersPosPrinterLogoConfigurationDTO(this);
    }

    object IDeepCloneable.DeepClone()
    {
        return DeepClone();
    }
}
