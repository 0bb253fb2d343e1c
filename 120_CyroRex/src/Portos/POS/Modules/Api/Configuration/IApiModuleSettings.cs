/*
 * Read-only, non-nullable view of the Api settings that the form prefills from.
 */
namespace CyroRex.Portos.POS.Modules.Api.Configuration;

public interface IApiModuleSettings
{
	string ServerUrl { get; }

	string DeviceName { get; }

	INotificationSettings Notifications { get; }
}
