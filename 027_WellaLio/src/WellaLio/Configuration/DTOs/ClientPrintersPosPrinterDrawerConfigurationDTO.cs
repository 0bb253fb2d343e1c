/*
 * Holds a cash drawer setting as nullable fields, where null means not set, and converts it to the
 * runtime drawer configuration. Construction can start empty, copy another DTO or copy a runtime
 * configuration. ToConfiguration checks validity first and then fills each unset field with the
 * configuration class's default.
 */
using System;
using WellaLio.Validation;
using Utilities;
using WellaLio.Core.Data;

namespace WellaLio.Configuration.DTOs;

public sealed class ClientPrintersPosPrinterDrawerConfigurationDTO : ValidatableObject, IDeepCloneable<ClientPrintersPosPrinterDrawerConfigurationDTO>, IDeepCloneable
{
    public ClientPrintersPosPrinterDrawerConfigurationDTO()
        : base(DrawerValidator.Instance)
    {
    }

    /// <summary>
    /// Copy constructor used by DeepClone; it passes the source DTO to the base class instead of a
    /// validator instance.
    /// </summary>
    public ClientPrintersPosPrinterDrawerConfigurationDTO(ClientPrintersPosPrinterDrawerConfigurationDTO dto)
        : base(dto)
    {
        if (dto == null)
            throw new ArgumentNullException(nameof(dto));

        Enabled = dto.Enabled;
        Pin = dto.Pin;
    }

    public ClientPrintersPosPrinterDrawerConfigurationDTO(PosPrinterDrawerConfiguration configuration)
        : this()
    {
        if (configuration == null)
            throw new ArgumentNullException(nameof(configuration));

        Enabled = configuration.Enabled;
        Pin = configuration.Pin;
    }

    public bool? Enabled { get; set; }

    public DrawerPin? Pin { get; set; }

    /// <summary>
    /// Example: Enabled null with Pin set gives a configuration with DefaultEnabled and the given
    /// pin.
    /// </summary>
    internal PosPrinterDrawerConfiguration ToConfiguration()
    {
        EnsureValidity();

        PosPrinterDrawerConfiguration posPrinterDrawerConfiguration = new PosPrinterDrawerConfiguration();
        posPrinterDrawerConfiguration.Enabled = Enabled ?? PosPrinterDrawerConfiguration.DefaultEnabled;
        posPrinterDrawerConfiguration.Pin = Pin ?? PosPrinterDrawerConfiguration.DefaultPin;
        return posPrinterDrawerConfiguration;
    }

    public ClientPrintersPosPrinterDrawerConfigurationDTO DeepClone()
    {
        return new ClientPrintersPosPrinterDrawerConfigurationDTO(this);
    }

    object IDeepCloneable.DeepClone()
    {
        return DeepClone();
    }
}
