/*
 * Health report entry that adds a feature name and typed data to the base entry. Status, duration,
 * description and exception go to the base constructor.
 */
using Microsoft.Extensions.Diagnostics.HealthChecks;
using System;

namespace CyroRex.PrismWpfApp.Modules.PortosApi.Abstractions.Models
{
    public sealed class FeatureHealthReportEntry : HealthReportEntry
    {
        public FeatureHealthReportEntry(
            string name,
            HealthStatus status,
            TimeSpan duration,
            string? description,
            HealthReportException? exception,
            FeatureHealthReportEntryData data
        ) : base(status, duration, description, exception)
        {
            Name = name;
            // Data is required and throws when null. Name is stored without any check.
            Data = data ?? throw new ArgumentNullException(nameof(data));
        }

        public string Name { get; }

        public FeatureHealthReportEntryData Data { get; }
    }
}
