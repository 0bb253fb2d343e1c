/*
 * Health report entry for fiscal printers. It adds a required data object of keyed items to the
 * common status, duration, description and exception.
 */
using Microsoft.Extensions.Diagnostics.HealthChecks;
using System;

namespace CyroRex.PrismWpfApp.Modules.PortosApi.Abstractions.Models
{
    public sealed class FiscalPrintersHealthReportEntry : HealthReportEntry
    {
        public FiscalPrintersHealthReportEntry(HealthStatus status, TimeSpan duration, string description, HealthReportException exception, FiscalPrintersHealthReportEntryData data) : base(status, duration, description, exception)
        {
            // A null data argument throws, and the status fields go to the base constructor.
            Data = data ?? throw new ArgumentNullException(nameof(data));
        }

        public FiscalPrintersHealthReportEntryData Data { get; }
    }
}
