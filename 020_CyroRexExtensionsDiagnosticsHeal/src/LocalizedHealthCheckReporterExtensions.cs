/*
 * The same Healthy, Degraded and Unhealthy shorthand as HealthCheckReporterExtensions, but
 * targeting ILocalizedHealthCheckReporter. Each call creates the result through the matching
 * LocalizedHealthCheckResult factory and hands it to Report.
 */
using System;
using System.Collections.Generic;
using Microsoft.Extensions.Localization;

namespace CyroRex.Extensions.Diagnostics.HealthChecks
{
    public static class LocalizedHealthCheckReporterExtensions
    {
        public static void ReportHealthy(this ILocalizedHealthCheckReporter self, Func<IStringLocalizer, string>? description = null, IReadOnlyDictionary<string, object>? data = null)
            => self.Report(LocalizedHealthCheckResult.Healthy(description, data));

        /// <summary>
        /// For example, ReportDegraded(l =&gt; l["Slow"]) stores Degraded with that lambda. Later
        /// reads call it with the reporter's active localizer.
        /// </summary>
        public static void ReportDegraded(this ILocalizedHealthCheckReporter self, Func<IStringLocalizer, string>? description = null, Exception? exception = null, IReadOnlyDictionary<string, object>? data = null)
            => self.Report(LocalizedHealthCheckResult.Degraded(description, exception, data));

        public static void ReportUnhealthy(this ILocalizedHealthCheckReporter self, Func<IStringLocalizer, string>? description = null, Exception? exception = null, IReadOnlyDictionary<string, object>? data = null)
            => self.Report(LocalizedHealthCheckResult.Unhealthy(description, exception, data));
    }
}
