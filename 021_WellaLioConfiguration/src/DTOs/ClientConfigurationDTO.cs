/*
 * Holds the client configuration as nullable, validatable values that can be copied from a
 * ClientConfiguration and written back onto one. BindFrom fills every section from a live
 * configuration and creates one child DTO per section. BindTo validates first and then copies only
 * non-null values, so a partly filled DTO overlays an existing configuration rather than replacing
 * it. CreateClientConfiguration applies that overlay to a fresh ClientConfiguration, so unset
 * values keep its defaults.
 */
using WellaLio.Validation;
using System;
using System.Globalization;

namespace WellaLio.Configuration.DTOs;

public class ClientConfigurationDTO : ValidatableObject
{
    public ClientConfigurationDTO()
        : base(ClientConfigurationDTOValidator<ClientConfigurationDTO>.Instance)
    {
    }

    /// <summary>
    /// Lets derived DTO types pass their own validator, which the generic validator's type
    /// parameter allows.
    /// </summary>
    protected ClientConfigurationDTO(ClientConfigurationDTOValidator<ClientConfigurationDTO> validator)
        : base(validator)
    {
    }

    public ClientConfigurationDTO(ClientConfiguration configuration)
        : this()
    {
        if (configuration is null) { throw new ArgumentNullException(nameof(configuration)); }
        BindFrom(configuration);
    }

    public string? CultureName { get; set; }

    public string? DataFilePath { get; set; }

    public ClientStorageConfigurationDTO? Storage { get; set; }

    public ClientGarleLiaClientConfigurationDTO? GarleLiaClient { get; set; }

    public ClientQueueProcessorConfigurationDTO? QueueProcessor { get; set; }

    public ClientDateTimeProviderConfigurationDTO? DateTimeProvider { get; set; }

    public ClientInternetConnectivityMonitorConfigurationDTO? ConnectivityMonitor { get; set; }

    public ClientPrintersConfigurationDTO? Printers { get; set; }

    public void BindFrom(ClientConfiguration configuration) {
        if (configuration is null) { throw new ArgumentNullException(nameof(configuration)); }
        CultureName = configuration.CultureInfo.Name;
        DataFilePath = configuration.DataFilePath;
        Storage = new(configuration.Storage);
        GarleLiaClient = new(configuration.GarleLiaClient);
        QueueProcessor = new(configuration.QueueProcessor);
        DateTimeProvider = new(configuration.DateTimeProvider);
        ConnectivityMonitor = new(configuration.ConnectivityMonitor);
        Printers = new(configuration.Printers);
    }

    public void BindTo(ClientConfiguration configuration) {
        if (configuration is null) { throw new ArgumentNullException(nameof(configuration)); }
        // Validation runs before any field is copied, and each child section runs its own check
        // again inside its BindTo.
        EnsureValidity();
        // GetCultureInfo receives a name the validator has already checked, and a null name keeps
        // the target's current culture.
        if (CultureName is not null) { configuration.CultureInfo = CultureInfo.GetCultureInfo(CultureName); }
        if (DataFilePath is not null) { configuration.DataFilePath = DataFilePath; }
        Storage?.BindTo(configuration.Storage);
        GarleLiaClient?.BindTo(configuration.GarleLiaClient);
        QueueProcessor?.BindTo(configuration.QueueProcessor);
        DateTimeProvider?.BindTo(configuration.DateTimeProvider);
        ConnectivityMonitor?.BindTo(configuration.ConnectivityMonitor);
        Printers?.BindTo(configuration.Printers);
    }

    public ClientConfiguration CreateClientConfiguration() {
        var configuration = new ClientConfiguration();
        BindTo(configuration);
        return configuration;
    }
}
