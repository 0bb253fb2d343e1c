/*
 * Shorthand methods for IHealthCheckReporter. Each one builds a LocalizedHealthCheckResult with a
 * fixed status through the matching factory and passes it to Report.
 */
using System;
using System.Collections.Generic;
using Microsoft.Extensions.Localization;

namespace CyroRex.Extensions.Diagnostics.HealthChecks
{
    public static class HealthCheckReporterExtensions
    {
        /// <summary>
        /// Descriptions are functions of a localizer rather than strings, so the text is produced
        /// later, when the result is converted.
        /// </summary>
        public static void ReportHealthy(this IHealthCheckReporter self, Func<IStringLocalizer, string>? description = null, IReadOnlyDictionary<string, object>? data = null)
            => self.Report(LocalizedHealthCheckResult.Healthy(description, data));

        public static void ReportDegraded(this IHealthCheckReporter self, Func<IStringLocalizer, string>? description = null, Exception? exception = null, IReadOnlyDictionary<string, object>? data = null)
            => self.Report(LocalizedHealthCheckResult.Degraded(description, exception, data));

        public static void ReportUnhealthy(this IHealthCheckReporter self, Func<IStringLocalizer, string>? description = null, Exception? exception = null, IReadOnlyDictionary<string, object>? data = null)
            => self.Report(LocalizedHealthCheckResult.Unhealthy(description, exception, data));
    }
}
