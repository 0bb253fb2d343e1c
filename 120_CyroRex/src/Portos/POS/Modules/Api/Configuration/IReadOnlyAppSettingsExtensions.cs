/*
 * Lets code in this assembly reach the "Api" settings section without naming the internal DTO
 * type. Reads are bound into ApiModuleSettingsDto and handed back through the defaulting
 * interface.
 */
using CyroRex.PrismWpfApp.Abstractions.Configuration;

namespace CyroRex.Portos.POS.Modules.Api.Configuration;

internal static class IReadOnlyAppSettingsExtensions
{
	/// <remarks> The type <see cref="ApiModuleSettingsDto"/> is internal ! </remarks>
	public static IApiModuleSettings GetModuleSettings(this IReadOnlyAppSettings appSettings)
	{
		if (appSettings is null)
		{
			throw new ArgumentNullException(nameof(appSettings));
		}

		return appSettings.GetModuleSettings<ApiModuleSettingsDto>("Api");
	}

	/// <remarks> The type <see cref="ApiModuleSettingsDto"/> is internal ! </remarks>
	public static IDisposable GetModuleSettingsChangeToken(this IReadOnlyAppSettings appSettings, Action moduleSettingsChangedCallback)
	{
		if (appSettings is null)
		{
			throw new ArgumentNullException(nameof(appSettings));
		}

		// Uses the same "Api" key as GetModuleSettings, so both must change together.
		return appSettings.GetModuleSettingsChangeToken("Api", moduleSettingsChangedCallback);
	}
}
