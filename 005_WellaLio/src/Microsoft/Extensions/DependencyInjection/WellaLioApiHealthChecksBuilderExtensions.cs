/*
 * Registers six health checks: queue, subject, printer, storage, network and license. Each is
 * registered under a name and a single tag with the same text, so health output can be filtered by
 * tag and each tag selects exactly one check.
 */
using WellaLio.API.HealthChecks;
using Microsoft.Extensions.Diagnostics.HealthChecks;

// ReSharper disable once CheckNamespace
namespace Microsoft.Extensions.DependencyInjection;

public static class WellaLioApiHealthChecksBuilderExtensions
{
    /// <summary>
    ///     Registers the default health checks.
    /// </summary>
    public static IHealthChecksBuilder AddDefaultHealthChecks(this IHealthChecksBuilder builder)
    {
        return builder
            .AddCheck<QueueHealthCheck>("queue", tags: new[] { "queue" })
            .AddCheck<SubjectValidityHealthCheck>("subject", tags: new[] { "subject" })
            .AddCheck<PrinterStatusHealthCheck>("printer", tags: new[] { "printer" })
            .AddCheck<StorageHealthCheck>("storage", tags: new[] { "storage" })
            .AddCheck<NetworkConnectivityStatusHealthCheck>("network", tags: new[] { "network" })
            .AddCheck<LicenseStatusHealthCheck>("license", tags: new[] { "license" });
    }
}
