/*
 * Immutable value describing a health outcome whose description is still untranslated. The static
 * factories fix the status. ToHealthCheckResult later applies a chosen string localizer to produce
 * the standard HealthCheckResult. Because only a function is stored, the same result can be
 * rendered in different cultures or resource scopes.
 */
using Microsoft.Extensions.Diagnostics.HealthChecks;
using Microsoft.Extensions.Localization;
using System;
using System.Collections.Generic;

namespace CyroRex.Extensions.Diagnostics.HealthChecks
{
    public readonly struct LocalizedHealthCheckResult
    {
        /// <summary>
        /// A single empty dictionary is shared by all results created without data, so Data is
        /// never null.
        /// </summary>
        private static readonly IReadOnlyDictionary<string, object> EmptyReadOnlyDictionary = new Dictionary<string, object>();

        public LocalizedHealthCheckResult(HealthStatus status, Func<IStringLocalizer, string>? description = null, Exception? exception = null, IReadOnlyDictionary<string, object>? data = null)
        {
            Status = status;
            Description = description;
            Exception = exception;
            Data = data ?? EmptyReadOnlyDictionary;
        }

        public IReadOnlyDictionary<string, object> Data { get; }

        public Func<IStringLocalizer, string>? Description { get; }

        public Exception? Exception { get; }

        public HealthStatus Status { get; }

        /// <summary>
        /// Healthy always passes a null exception.
        /// </summary>
        public static LocalizedHealthCheckResult Healthy(Func<IStringLocalizer, string>? description = null, IReadOnlyDictionary<string, object>? data = null)
            => new LocalizedHealthCheckResult(HealthStatus.Healthy, description, null, data);

        public static LocalizedHealthCheckResult Degraded(Func<IStringLocalizer, string>? description = null, Exception? exception = null, IReadOnlyDictionary<string, object>? data = null)
            => new LocalizedHealthCheckResult(HealthStatus.Degraded, description, exception, data);

        public static LocalizedHealthCheckResult Unhealthy(Func<IStringLocalizer, string>? description = null, Exception? exception = null, IReadOnlyDictionary<string, object>? data = null)
            => new LocalizedHealthCheckResult(HealthStatus.Unhealthy, description, exception, data);

        /// <summary>
        /// A null Description gives a null description string. Otherwise the function runs on every
        /// call: l =&gt; l["DbDown"] rendered with NullStringLocalizer yields "DbDown".
        /// </summary>
        public HealthCheckResult ToHealthCheckResult(IStringLocalizer stringLocalizer) => new HealthCheckResult(Status, Description?.Invoke(stringLocalizer), Exception, Data);
    }
}
