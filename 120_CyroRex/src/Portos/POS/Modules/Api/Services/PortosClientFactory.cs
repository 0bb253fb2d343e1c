using CyroRex.Portos.ApiClient;
using CyroRex.Portos.POS.Modules.Api.Configuration;
using Microsoft.Extensions.Logging;

namespace CyroRex.Portos.POS.Modules.Api.Services;

/// <summary>
/// Makes the Portos API client from the API module's settings: the server address and whether the
/// notifications are received.
/// </summary>
internal static class PortosClientFactory
{
	public static PortosClientOptions CreateOptions(IApiModuleSettings settings, ILoggerFactory loggerFactory)
	{
		if (settings is null)
		{
			throw new ArgumentNullException(nameof(settings));
		}

		var options = new PortosClientOptions
		{
			LoggerFactory = loggerFactory ?? throw new ArgumentNullException(nameof(loggerFactory)),
		};
		options.Api.ServerUrl = settings.ServerUrl;
		options.Notifications.Enabled = settings.Notifications.Enabled;

		return options;
	}

	public static PortosClient Create(IApiModuleSettings settings, ILoggerFactory loggerFactory)
		=> new(CreateOptions(settings, loggerFactory));
}
