/*
 * Abstract base for health report entries, holding status, duration, an optional description and
 * an optional exception, all fixed at construction.
 */
using Microsoft.Extensions.Diagnostics.HealthChecks;
using System;

namespace CyroRex.PrismWpfApp.Modules.PortosApi.Abstractions.Models
{
    public abstract class HealthReportEntry
    {
        /// <summary>
        /// Description and exception default to null when omitted.
        /// </summary>
        public HealthReportEntry(HealthStatus status, TimeSpan duration, string description = default, HealthReportException exception = default)
        {
            Status = status;
            Duration = duration;
            Description = description;
            Exception = exception;
        }

        public HealthStatus Status { get; }
        public TimeSpan Duration { get; }
        public string Description { get; }
        public HealthReportException Exception { get; }
    }
}
