/*
 * Contract for holding the latest localized result, announcing changes and exposing it as a
 * HealthCheckResult.
 */
using Microsoft.Extensions.Diagnostics.HealthChecks;
using System;

namespace CyroRex.Extensions.Diagnostics.HealthChecks
{
    public interface IHealthCheckReporter
    {
        event EventHandler? CurrentHealthChanged;

        void Report(LocalizedHealthCheckResult result);

        HealthCheckResult GetCurrentHealth();
    }
}
