/*
 * Carries the export selection from the view model to the export services: a filter holds one item
 * per fiscal printer, and each item names a daily sales report number range.
 */
using System;
using System.Collections.Generic;

namespace CyroRex.Portos.Link.ExportModules.Sale.Services
{
    public sealed class SaleExportFilter
    {
        /// <summary>
        /// A null list throws, while an empty list is accepted.
        /// </summary>
        public SaleExportFilter(IReadOnlyCollection<SaleExportFilterItem> items)
        {
            Items = items ?? throw new ArgumentNullException(nameof(items));
        }

        public IReadOnlyCollection<SaleExportFilterItem> Items { get; }
    }

    public sealed class SaleExportFilterItem
    {
        public SaleExportFilterItem(uint dsrNoFrom, uint dsrNoTo, string fiscalName)
        {
            // A null, empty or whitespace-only fiscal name throws ArgumentException, and the two
            // numbers are stored as given.
            if (string.IsNullOrWhiteSpace(fiscalName))
            {
                throw new ArgumentException("Invalid fiscal name", nameof(fiscalName));
            }

            DsrNoFrom = dsrNoFrom;
            DsrNoTo = dsrNoTo;
            FiscalName = fiscalName;
        }

        public uint DsrNoFrom { get; }

        public uint DsrNoTo { get; }

        public string FiscalName { get; }
    }
}
