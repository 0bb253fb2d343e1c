/*
 * Reporter with a fixed result. It discards every report and always returns the result it was
 * built with, rendered through NullStringLocalizer.
 */
using Microsoft.Extensions.Diagnostics.HealthChecks;
using Microsoft.Extensions.Localization;

namespace CyroRex.Extensions.Diagnostics.HealthChecks
{
    public sealed class NullLocalizedHealthCheckReporter : LocalizedHealthCheckReporter
    {
        public static readonly NullLocalizedHealthCheckReporter Healthy = new NullLocalizedHealthCheckReporter(LocalizedHealthCheckResult.Healthy());

        private readonly LocalizedHealthCheckResult _defaultHealthCheckResult;

        /// <summary>
        /// Null localizer and factory mean BeginScope still works but never changes the rendered
        /// text.
        /// </summary>
        private NullLocalizedHealthCheckReporter(LocalizedHealthCheckResult defaultHealthCheckResult) : base(NullStringLocalizer.Instance, NullStringLocalizerFactory.Instance)
        {
            _defaultHealthCheckResult = defaultHealthCheckResult;
        }

        public override HealthCheckResult GetCurrentHealth() => _defaultHealthCheckResult.ToHealthCheckResult(StringLocalizer);

        /// <summary>
        /// Intentionally empty: the result is not stored and CurrentHealthChanged is never raised.
        /// </summary>
        public override void Report(LocalizedHealthCheckResult result)
        {
        }
    }
}
