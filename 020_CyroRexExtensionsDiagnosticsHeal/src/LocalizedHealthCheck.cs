/*
 * Adapts a reporter to IHealthCheck. A check run does no probing of its own; it returns, as an
 * already completed task, the reporter's last stored result rendered by the reporter.
 */
using Microsoft.Extensions.Diagnostics.HealthChecks;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace CyroRex.Extensions.Diagnostics.HealthChecks
{
    public class LocalizedHealthCheck<T> : IHealthCheck
    {
        public LocalizedHealthCheck(ILocalizedHealthCheckReporter<T> reporter)
        {
            // Rejects a null reporter here, so CheckHealthAsync never has to check for it.
            Reporter = reporter ?? throw new ArgumentNullException(nameof(reporter));
        }

        protected ILocalizedHealthCheckReporter<T> Reporter { get; }

        /// <summary>
        /// The context and cancellation token are not used.
        /// </summary>
        public virtual Task<HealthCheckResult> CheckHealthAsync(HealthCheckContext context, CancellationToken cancellationToken = default)
        {
            var currentHealth = Reporter.GetCurrentHealth();
            var task = Task.FromResult(currentHealth);

            return task;
        }
    }
}
