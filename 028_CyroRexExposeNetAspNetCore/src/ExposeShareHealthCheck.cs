/*
 * Health check that returns whatever state the background service last published through the
 * shared singleton reporter. It does no work of its own, ignores the context and the cancellation
 * token, and returns an already completed task.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Diagnostics.HealthChecks;
using CyroRex.Extensions.Diagnostics.HealthChecks;

namespace CyroRex.Expose.Net.AspNetCore;

[PublicAPI]
internal class ExposeShareHealthCheck : IHealthCheck
{
    public ExposeShareHealthCheck(ILocalizedHealthCheckReporter<ExposeShareBackgroundService> reporter)
    {
        Reporter = reporter ?? throw new ArgumentNullException(nameof(reporter));
    }


    protected ILocalizedHealthCheckReporter<ExposeShareBackgroundService> Reporter { get; }

    public Task<HealthCheckResult> CheckHealthAsync (HealthCheckContext context, CancellationToken cancellationToken = default)
    {
        return Task.FromResult(Reporter.GetCurrentHealth());
    }
}
