/*
 * Stored notification flag; read through the interface, a missing value counts as enabled.
 */
namespace CyroRex.Portos.POS.Modules.Api.Configuration;

internal sealed class NotificationSettingsDto : INotificationSettings
{
	const bool DefaultEnabled = true;

	public bool? Enabled { get; set; }
	bool INotificationSettings.Enabled => Enabled ?? DefaultEnabled;
}
