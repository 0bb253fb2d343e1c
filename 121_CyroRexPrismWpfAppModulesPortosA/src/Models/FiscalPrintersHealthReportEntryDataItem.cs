/*
 * Keyed item of the fiscal printers entry; the key and the HealthCheckResult go straight to the
 * base constructor.
 */
using Microsoft.Extensions.Diagnostics.HealthChecks;

namespace CyroRex.PrismWpfApp.Modules.PortosApi.Abstractions.Models
{
    public sealed class FiscalPrintersHealthReportEntryDataItem : AggregateHealthReportEntryItem
    {
        public FiscalPrintersHealthReportEntryDataItem(string key, HealthCheckResult result) : base(key, result)
        {
        }
    }
}
