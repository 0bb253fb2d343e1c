/*
 * Settings contract for the sale export module: where the export file goes, the history of past
 * exports, a way to append to it, and Save.
 */
using CyroRex.Portos.Link.ExportModules.Sale.Models;
using CyroRex.Portos.Link.Infrastructure.Services.Configuration;
using System.Collections.Generic;

namespace CyroRex.Portos.Link.ExportModules.Sale.Configuration
{
    public interface ISaleExportModuleSettings : IModuleSettings
    {
        string SaleExportFilePath { get; }
        IEnumerable<ExportHistoryItem> ExportHistory { get; }
        IEnumerable<ExportHistoryItem> AddExportHistoryItems(IEnumerable<ExportHistoryItem> items);
        void Save();
    }
}
