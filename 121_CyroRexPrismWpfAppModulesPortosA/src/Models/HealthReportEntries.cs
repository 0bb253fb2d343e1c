/*
 * List of health report entries with typed shortcuts to the license, fiscal printers and order
 * endpoints entries.
 */
using System.Collections.Generic;
using System.Linq;

namespace CyroRex.PrismWpfApp.Modules.PortosApi.Abstractions.Models
{
    public sealed class HealthReportEntries : List<HealthReportEntry>
    {
        public HealthReportEntries(IEnumerable<HealthReportEntry> data) : base(data)
        {
        }

        /// <summary>
        /// Each shortcut returns the first entry of its type, and First throws
        /// InvalidOperationException when the list holds no such entry.
        /// </summary>
        public LicenseHealthReportEntry License => (LicenseHealthReportEntry)this.First(i => i is LicenseHealthReportEntry);

        public FiscalPrintersHealthReportEntry FiscalPrinters => (FiscalPrintersHealthReportEntry)this.First(i => i is FiscalPrintersHealthReportEntry);

        public OrderEndpointsHealthReportEntry OrderEndpoints => (OrderEndpointsHealthReportEntry)this.First(i => i is OrderEndpointsHealthReportEntry);
    }
}
