/*
 * Declares the FluentValidation rules for the top-level client configuration DTO. Each section
 * goes to its own validator, and scalar values are checked only when they are set.
 */
using FluentValidation;
using WellaLio.Validation;

namespace WellaLio.Configuration.DTOs;

public class ClientConfigurationDTOValidator : ClientConfigurationDTOValidator<ClientConfigurationDTO>
{
    public ClientConfigurationDTOValidator()
    {
    }
}

public class ClientConfigurationDTOValidator<TConfiguration> : FluentValidator<TConfiguration>
    where TConfiguration : ClientConfigurationDTO
{
    /// <summary>
    /// Shared instance used by the DTO's default constructor; its type is the non-generic subclass,
    /// which fixes TConfiguration to ClientConfigurationDTO.
    /// </summary>
    public static ClientConfigurationDTOValidator Instance { get; } = new();
    
    public ClientConfigurationDTOValidator()
    {
        RuleFor(m => m.CultureName).IsCultureInfoName().When(m => m.CultureName is not null);
        RuleFor(m => m.DataFilePath).NotEmpty().When(m => m.DataFilePath is not null);
        // The storage validator is built on each validation because its rules depend on the
        // GarleLia environment of the same DTO, which may be null.
        RuleFor(m => m.Storage).SetValidator(configuration => new ClientStorageConfigurationDTOValidator(configuration.GarleLiaClient?.Environment));
        RuleFor(m => m.GarleLiaClient).SetValidator(ClientGarleLiaClientConfigurationDTOValidator.Instance);
        RuleFor(m => m.QueueProcessor).SetValidator(ClientQueueProcessorConfigurationDTOValidator.Instance);
        RuleFor(m => m.DateTimeProvider).SetValidator(ClientDateTimeProviderConfigurationDTOValidator.Instance);
        RuleFor(m => m.ConnectivityMonitor).SetValidator(ClientInternetConnectivityMonitorConfigurationDTOValidator.Instance);
        RuleFor(m => m.Printers).SetValidator(ClientPrintersConfigurationDTOValidator.Instance);
    }
}
