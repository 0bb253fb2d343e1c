/*
 * Reads and writes the sale export settings through the base module settings store, opened with
 * the section key "SMSHOP". The export path falls back to a fixed DBF path when unset. Export
 * history lives in the store as a list; AddExportHistoryItems reads it, appends, keeps the 30
 * newest and writes it back. Save forwards to the store's Save.
 */
using CyroRex.Portos.Link.ExportModules.Sale.Models;
using CyroRex.Portos.Link.Infrastructure;
using CyroRex.Portos.Link.Infrastructure.Services.Configuration;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CyroRex.Portos.Link.ExportModules.Sale.Configuration
{
    public class SaleExportModuleSettings : ModuleSettings, ISaleExportModuleSettings
    {
        public SaleExportModuleSettings(IAppSettings appSettings) : base("SMSHOP", appSettings)
        {
        }

        public string SaleExportFilePath =>
            moduleSettings.GetAsOrDefault("SaleExportFilePath", @"C:\SMSHOP\temp\EXPORT01.DBF");

        private List<ExportHistoryItem> ExportHistory
        {
            // With nothing stored this yields an empty list, so callers never see null; changes
            // are kept by assigning the list back through the setter.
            get => moduleSettings.GetAsOrDefault<List<ExportHistoryItem>>(nameof(ExportHistory)) ?? new();
            set => moduleSettings.Set(nameof(ExportHistory), value);
        }

        IEnumerable<ExportHistoryItem> ISaleExportModuleSettings.ExportHistory => ExportHistory;

        public IEnumerable<ExportHistoryItem> AddExportHistoryItems(IEnumerable<ExportHistoryItem> items)
        {
            if (items == null)
            {
                throw new ArgumentNullException(nameof(items));
            }
            var exportHistory = ExportHistory;
            exportHistory.AddRange(items);
            // Keeps the 30 entries with the latest ExportedAt, newest first; e.g. 28 stored plus 5
            // added gives 33, and the 3 oldest are dropped.
            var truncatedExportHistory = exportHistory
                .OrderByDescending(i => i.ExportedAt)
                .Take(30)
                .ToList();
            // Writes the truncated list to the store and returns that same list to the caller.
            return ExportHistory = truncatedExportHistory;
        }

        public void Save() => moduleSettings.Save();
    }
}
