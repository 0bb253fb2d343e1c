/*
 * Health report entry for the license. It adds required license data to the common status,
 * duration, description and exception.
 */
using Microsoft.Extensions.Diagnostics.HealthChecks;
using System;

namespace CyroRex.PrismWpfApp.Modules.PortosApi.Abstractions.Models
{
    public sealed class LicenseHealthReportEntry : HealthReportEntry
    {
        public LicenseHealthReportEntry(HealthStatus status, TimeSpan duration, string description, HealthReportException exception, LicenseHealthReportEntryData data) : base(status, duration, description, exception)
        {
            // A null data argument throws, and the rest goes to the base constructor.
            Data = data ?? throw new ArgumentNullException(nameof(data));
        }

        public LicenseHealthReportEntryData Data { get; }
    }
}
