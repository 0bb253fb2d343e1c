/*
 * Abstract IHealthCheck base that adds a shared helper for turning an exception into the text
 * stored under the "error" key of health data.
 */
using System.Diagnostics.CodeAnalysis;
using Microsoft.Extensions.Diagnostics.HealthChecks;

namespace WellaLio.API.HealthChecks;

public abstract class HealthCheck
    : IHealthCheck
{
    public abstract Task<HealthCheckResult> CheckHealthAsync(HealthCheckContext context, CancellationToken cancellationToken = default);

    [return: NotNullIfNotNull("ex")]
    protected string? GetErrorMessage(Exception? ex)
    {
        // For an AggregateException, all inner messages are joined with newlines. If that list is
        // empty, it falls back to InnerException, then to the aggregate's own message. Null input
        // gives null.
        if (ex is AggregateException agEx)
        {
            if (agEx.InnerExceptions.Count > 0)
            {
                var exceptionMessages = agEx.InnerExceptions.Select(i => i.Message);

                return string.Join(Environment.NewLine, exceptionMessages);
            }

            if (agEx.InnerException is not null)
                return agEx.InnerException.Message;
        }

        return ex?.Message;
    }
}
