/*
 * Holds the Api section's settings as nullable values for binding, while its interface view
 * substitutes a default wherever a value is null.
 */
namespace CyroRex.Portos.POS.Modules.Api.Configuration;

internal sealed class ApiModuleSettingsDto : IApiModuleSettings
{
	const string DefaultServerUrl = "http://localhost:3000";

	public string? ServerUrl { get; set; }
	string IApiModuleSettings.ServerUrl => ServerUrl ?? DefaultServerUrl;

	public string? DeviceName { get; set; }
	string IApiModuleSettings.DeviceName => DeviceName ?? PrismWpfApp.Modules.PortosApi.ApiModule.Options.DefaultDeviceName;

	public NotificationSettingsDto? Notifications { get; set; }
	INotificationSettings IApiModuleSettings.Notifications => Notifications ?? new NotificationSettingsDto();
}
