/*
 * Fixed sample values for the settings form; the URL equals the DTO default.
 */
namespace CyroRex.Portos.POS.Modules.Api.Configuration.ViewModels.Mocks;

internal sealed class ApiModuleSettingsViewModelMock : IApiModuleSettingsViewModel
{
	public bool NotificationsEnabled { get; set; } = true;

	public string? ServerUrl { get; set; } = "http://localhost:3000";

	public string? DeviceName { get; set; } = "Pokladňa 1";
}
