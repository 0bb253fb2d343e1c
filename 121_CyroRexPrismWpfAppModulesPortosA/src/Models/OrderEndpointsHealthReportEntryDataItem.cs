/*
 * Keyed item of the order endpoints entry; the key and the HealthCheckResult go straight to the
 * base constructor.
 */
using Microsoft.Extensions.Diagnostics.HealthChecks;

namespace CyroRex.PrismWpfApp.Modules.PortosApi.Abstractions.Models
{
    public sealed class OrderEndpointsHealthReportEntryDataItem : AggregateHealthReportEntryItem
    {
        public OrderEndpointsHealthReportEntryDataItem(string key, HealthCheckResult result) : base(key, result)
        {
        }
    }
}
