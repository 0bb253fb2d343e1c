/*
 * Read-only view of the form's three values, shared by the view model and its mock.
 */
namespace CyroRex.Portos.POS.Modules.Api.Configuration.ViewModels;

public interface IApiModuleSettingsViewModel
{
	bool NotificationsEnabled { get; }

	string? ServerUrl { get; }

	string? DeviceName { get; }
}
