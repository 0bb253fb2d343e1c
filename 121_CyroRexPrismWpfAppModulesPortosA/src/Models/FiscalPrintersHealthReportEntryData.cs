/*
 * Holds the item list for the fiscal printers entry and exposes it as a read-only view.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace CyroRex.PrismWpfApp.Modules.PortosApi.Abstractions.Models
{
    public sealed class FiscalPrintersHealthReportEntryData
    {
        public FiscalPrintersHealthReportEntryData(IList<FiscalPrintersHealthReportEntryDataItem> entries)
        {
            if (entries is null)
            {
                throw new ArgumentNullException(nameof(entries));
            }

            // ReadOnlyCollection wraps the list instead of copying it, so changes the caller later
            // makes to that list still show through Entries.
            Entries = new ReadOnlyCollection<FiscalPrintersHealthReportEntryDataItem>(entries);
        }

        public IReadOnlyCollection<FiscalPrintersHealthReportEntryDataItem> Entries { get; }
    }
}
