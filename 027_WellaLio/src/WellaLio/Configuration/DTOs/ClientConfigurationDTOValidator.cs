/*
 * Validates a whole client configuration DTO, or any type derived from it. It checks the culture
 * name and hands each nested section to that section's own validator. Every rule is guarded by
 * When, so a culture name or section left null is skipped rather than reported. Most nested
 * validators are shared singletons; only the storage one is built for each validated object.
 */
namespace WellaLio.Configuration.DTOs;

using FluentValidation;
using WellaLio.Validation;
using ReceiptMapping;
using Utilities;


public class ClientConfigurationDTOValidator<TConfiguration> : FluentValidator<TConfiguration> where TConfiguration : ClientConfigurationDTO
{
	public ClientConfigurationDTOValidator()
	{
		_ = RuleFor((TConfiguration configuration) => configuration.CultureName).IsCultureInfoName().When((TConfiguration configuration) => configuration.CultureName != null);
		// The storage validator is built per object because its rules take the environment from
		// the GarleLiaClient section. That environment is null when the section is missing.
		RuleFor((TConfiguration configuration) => configuration.Storage).SetValidator((TConfiguration configuration) => new ClientStorageConfigurationValidator(configuration.GarleLiaClient?.Environment)).When((TConfiguration configuration) => configuration.Storage != null);
		// This rule is separate from the storage rule above, which reads this section's
		// environment whether or not this rule passes.
		RuleFor((TConfiguration configuration) => configuration.GarleLiaClient).SetValidator(ClientConfigurationValidator.Instance).When((TConfiguration configuration) => configuration.GarleLiaClient != null);
		RuleFor((TConfiguration configuration) => configuration.QueueProcessor).SetValidator(ClientQueueProcessorConfigurationValidator.Instance).When((TConfiguration configuration) => configuration.QueueProcessor != null);
		RuleFor((TConfiguration configuration) => configuration.DateTimeProvider).SetValidator(DateTimeProviderValidator.Instance).When((TConfiguration configuration) => configuration.DateTimeProvider != null);
		RuleFor((TConfiguration configuration) => configuration.ConnectivityMonitor).SetValidator(ClientInternetConnectivityMonitorConfigurationValidator.Instance).When((TConfiguration configuration) => configuration.ConnectivityMonitor != null);
		RuleFor((TConfiguration configuration) => configuration.Printers).SetValidator(ClientPrintersConfigurationValidator.Instance).When((TConfiguration configuration) => configuration.Printers != null);
		RuleFor((TConfiguration configuration) => configuration.QrPayments).SetValidator(ClientQrPaymentsConfigurationValidator.Instance).When((TConfiguration configuration) => configuration.QrPayments != null);
	}

	/// <summary>
	/// Static members of a generic class exist once per closed type, so each TConfiguration gets
	/// its own instance.
	/// </summary>
	public static ClientConfigurationDTOValidator<TConfiguration> Instance { get; } = new ClientConfigurationDTOValidator<TConfiguration>();
}
