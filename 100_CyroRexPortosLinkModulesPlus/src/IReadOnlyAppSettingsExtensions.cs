/*
 * Reads and watches this module's section of the app settings under the key "Plus". One method
 * reads it as a PlusModuleSettingsDto behind IPlusModuleSettings, and the other registers a
 * callback for changes to that same section.
 */
using CyroRex.Portos.Link.Modules.Plus.Configuration;
using CyroRex.PrismWpfApp.Abstractions.Configuration;

namespace CyroRex.Portos.Link.Modules.Plus;

internal static class IReadOnlyAppSettingsExtensions
{
	public static IPlusModuleSettings GetModuleSettings( this IReadOnlyAppSettings appSettings )
	{
		if( appSettings is null )
			throw new ArgumentNullException( nameof( appSettings ) );

		return appSettings.GetModuleSettings<PlusModuleSettingsDto>( "Plus" );
	}

	public static IDisposable? GetModuleSettingsChangeToken( this IReadOnlyAppSettings appSettings, Action moduleSettingsChangedCallback )
	{
		if( appSettings is null )
			throw new ArgumentNullException( nameof( appSettings ) );

		// This key must match the one in GetModuleSettings, or the callback would watch a
		// different section than the one that is read.
		return appSettings.GetModuleSettingsChangeToken( "Plus", moduleSettingsChangedCallback );
	}
}
