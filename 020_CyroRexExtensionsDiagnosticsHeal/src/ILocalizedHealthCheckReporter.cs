/*
 * Reporting contract that adds BeginScope overloads; in LocalizedHealthCheckReporter each returns
 * a handle whose disposal ends the localizer override.
 */
using Microsoft.Extensions.Diagnostics.HealthChecks;
using System;

namespace CyroRex.Extensions.Diagnostics.HealthChecks
{
    public interface ILocalizedHealthCheckReporter
    {
        event EventHandler? CurrentHealthChanged;

        void Report(LocalizedHealthCheckResult result);

        HealthCheckResult GetCurrentHealth();

        IDisposable BeginScope(string resourceBaseName, string? resourceLocation);

        IDisposable BeginScope(Type resourceType);
    }
}
