namespace CyroRex.Portos.POS.Modules.Api.Configuration;

/// <summary>
/// The "Modules:Api:Notifications" settings.
/// </summary>
public interface INotificationSettings
{
	bool Enabled { get; }
}
