/*
 * Maps a Microsoft logging level to the matching Serilog level, with Trace becoming Verbose and
 * Critical becoming Fatal.
 */
using Serilog.Events;

namespace WellaLio.API.Extensions;

internal static class LogLevelExtensions
{
	public static bool TryConvertToLogEventLevel(this Microsoft.Extensions.Logging.LogLevel self, out LogEventLevel level)
	{
		switch (self)
		{
			case Microsoft.Extensions.Logging.LogLevel.Trace:
			{
				level = LogEventLevel.Verbose;
				return true;
			}
			case Microsoft.Extensions.Logging.LogLevel.Debug:
			{
				level = LogEventLevel.Debug;
				return true;
			}
			case Microsoft.Extensions.Logging.LogLevel.Information:
			{
				level = LogEventLevel.Information;
				return true;
			}
			case Microsoft.Extensions.Logging.LogLevel.Warning:
			{
				level = LogEventLevel.Warning;
				return true;
			}
			case Microsoft.Extensions.Logging.LogLevel.Error:
			{
				level = LogEventLevel.Error;
				return true;
			}
			case Microsoft.Extensions.Logging.LogLevel.Critical:
			{
				level = LogEventLevel.Fatal;
				return true;
			}
		}

		// LogLevel.None and any undefined value end up here. The out value is only a placeholder,
		// and the false return tells callers to skip the entry.
		level = LogEventLevel.Verbose;
		return false;
	}
}
