/*
 * Keeps the order endpoint items as given: a null collection throws, and the reference is stored
 * without copying.
 */
using System;
using System.Collections.Generic;

namespace CyroRex.PrismWpfApp.Modules.PortosApi.Abstractions.Models
{
    public sealed class OrderEndpointsHealthReportEntryData
    {
        public OrderEndpointsHealthReportEntryData(IReadOnlyCollection<OrderEndpointsHealthReportEntryDataItem> entries)
        {
            Entries = entries ?? throw new ArgumentNullException(nameof(entries));
        }

        public IReadOnlyCollection<OrderEndpointsHealthReportEntryDataItem> Entries { get; }
    }
}
