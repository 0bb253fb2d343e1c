/*
 * Layers the app's JSON configuration: inline log-level defaults are added first, then the app
 * settings file, then the environment-specific file, so a later source overrides any key an
 * earlier one sets. Both files are optional by default and are not reloaded on change.
 */
using Microsoft.Extensions.Configuration;
using WellaLio.API.Helpers;

namespace WellaLio.API.Extensions;

internal static class ConfigurationBuilderExtensions
{
	public static IConfigurationBuilder AddUserAppSettingsConfigurationFiles(this IConfigurationBuilder builder, PathResolver pathResolver, bool optional = true, bool reloadOnChange = false) => builder
		.AddJson("""
			{
				"Logging": {
					"LogLevel": {
						"Default": "Debug",
						"Microsoft": "Information",
						"Microsoft.AspNetCore": "Warning",
						"Microsoft.EntityFrameworkCore": "Warning",
						"WellaLio.API.Authentication.Basic": "Information",
						"System": "Information"
					}
				}
			}
			""")
		.AddJsonFile(pathResolver.AppConfigurationFilePath, optional: optional, reloadOnChange: reloadOnChange)
		.AddJsonFile(pathResolver.AppEnvConfigurationFilePath, optional: optional, reloadOnChange: reloadOnChange);
}
