/*
 * Records one finished export: a fiscal name, a report number range and the export time.
 */
using System;

namespace CyroRex.Portos.Link.ExportModules.Sale.Models
{
    public class ExportHistoryItem
    {
        public DateTime ExportedAt { get; set; }

        public string FiscalName { get; set; }

        public uint DsrNoFrom { get; set; }

        public uint DsrNoTo { get; set; }
    }
}
