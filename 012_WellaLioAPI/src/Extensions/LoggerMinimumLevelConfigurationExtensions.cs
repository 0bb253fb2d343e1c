using System;
using System.Collections.Generic;
using CommunityToolkit.Diagnostics;
using Microsoft.Extensions.Configuration;
using Serilog;

namespace WellaLio.API.Extensions;

internal static class LoggerMinimumLevelConfigurationExtensions
{
	/// <summary>
	/// Sets up a minimum log level based on the configuration.
	/// </summary>
	/// <param name="section">Log config section.</param>
	/// <example>
	/// <para>Sample configuration (appsettings.json).</para>
	/// <code>
	/// {
	///  "Logging": {
	///    "LogLevel": {
	///      "Default": "Debug",
	///      "Microsoft": "Debug"
	///    }
	///  }
	///}
	/// </code>
	/// </example>
	public static LoggerConfiguration WithMinimumLevel(this LoggerConfiguration self, IConfiguration section)
	{
		Guard.IsNotNull(self);
		Guard.IsNotNull(section);

		// Binding fails on unknown level names; the dictionary is null when the section is empty.
		Dictionary<string, Microsoft.Extensions.Logging.LogLevel>? logLevelMinimumLevels = section.Get<Dictionary<string, Microsoft.Extensions.Logging.LogLevel>>();
		if (logLevelMinimumLevels is not null)
		{
			foreach ((string sourceContext, Microsoft.Extensions.Logging.LogLevel logLevel) in logLevelMinimumLevels)
			{
				// Levels with no Serilog counterpart, such as None, are skipped and leave the
				// previous minimum in place.
				if (!logLevel.TryConvertToLogEventLevel(out Serilog.Events.LogEventLevel level)) continue;
				// "Default" sets the global minimum; any other key overrides one source context
				// prefix, e.g. "Microsoft".
				if (string.Equals(sourceContext, "Default", StringComparison.Ordinal)) self.MinimumLevel.Is(level);
				else self.MinimumLevel.Override(sourceContext, level);
			}
		}
		return self;
	}
}
