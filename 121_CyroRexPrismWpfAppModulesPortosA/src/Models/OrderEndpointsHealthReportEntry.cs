/*
 * Health report entry for order endpoints. It adds a required data object of keyed items to the
 * common status, duration, description and exception.
 */
using Microsoft.Extensions.Diagnostics.HealthChecks;
using System;

namespace CyroRex.PrismWpfApp.Modules.PortosApi.Abstractions.Models
{
    public sealed class OrderEndpointsHealthReportEntry : HealthReportEntry
    {
        public OrderEndpointsHealthReportEntry(HealthStatus status, TimeSpan duration, string description, HealthReportException exception, OrderEndpointsHealthReportEntryData data) : base(status, duration, description, exception)
        {
            // A null data argument throws, and the rest goes to the base constructor.
            Data = data ?? throw new ArgumentNullException(nameof(data));
        }

        public OrderEndpointsHealthReportEntryData Data { get; }
    }
}
