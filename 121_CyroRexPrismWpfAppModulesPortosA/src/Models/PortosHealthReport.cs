/*
 * Top-level result of a health check: overall status, total duration and the entries collection,
 * which is required and throws when null.
 */
using Microsoft.Extensions.Diagnostics.HealthChecks;
using System;

namespace CyroRex.PrismWpfApp.Modules.PortosApi.Abstractions.Models
{
    public sealed class PortosHealthReport
    {
        public PortosHealthReport(HealthStatus status, TimeSpan totalDuration, HealthReportEntries entries)
        {
            Status = status;
            TotalDuration = totalDuration;
            Entries = entries ?? throw new ArgumentNullException(nameof(entries));
        }

        public HealthStatus Status { get; }
        public TimeSpan TotalDuration { get; }
        public HealthReportEntries Entries { get; }
    }
}
