/*
 * Adapts Prism's logging calls to a Microsoft.Extensions.Logging logger, mapping each category to
 * one log level and ignoring priority.
 */
using Prism.Logging;
using System;
using Microsoft.Extensions.Logging;
using ILogger = Microsoft.Extensions.Logging.ILogger;

namespace CyroRex.Portos.Link.Logging
{
	sealed class LoggerFacade : ILoggerFacade
	{
		private readonly ILogger logger;

		public LoggerFacade(ILogger logger)
		{
			this.logger = logger ?? throw new ArgumentNullException(nameof(logger));
		}

		void ILoggerFacade.Log(string message, Category category, Priority priority)
		{
			switch (category)
			{
				case Category.Debug:
					logger.LogDebug(message);
					break;
				case Category.Exception:
					logger.LogError(message);
					break;
				case Category.Info:
					logger.LogInformation(message);
					break;
				case Category.Warn:
					logger.LogWarning(message);
					break;
				// Any category value outside the four handled ones throws instead of being
				// dropped.
				default:
					throw new ArgumentOutOfRangeException(nameof(category));
			}
		}
	}
}
