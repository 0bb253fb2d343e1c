/*
 * Registers a localized health check for T. It adds a singleton reporter for T, then registers
 * LocalizedHealthCheck<T> with the given name, failure status, tags and timeout.
 */
using CyroRex.Extensions.Diagnostics.HealthChecks;
using System;
using System.Collections.Generic;

namespace Microsoft.Extensions.DependencyInjection
{
    public static class CyroRexExtensionsDiagnosticsHealthChecksHealthCheckBuilderExtensions
    {
        public static IHealthChecksBuilder AddLocalizedCheck<T>(this IHealthChecksBuilder builder, string name, Microsoft.Extensions.Diagnostics.HealthChecks.HealthStatus? failureStatus = null, IEnumerable<string>? tags = null, TimeSpan? timeout = null)
            where T : class
        {
            // A singleton, so code that reports through the injected reporter and the health check
            // both see the same stored result.
            builder.Services.AddSingleton<ILocalizedHealthCheckReporter<T>, LocalizedHealthCheckReporter<T>>();
            return builder.AddCheck<LocalizedHealthCheck<T>>(name, failureStatus, tags, timeout);
        }
    }
}
