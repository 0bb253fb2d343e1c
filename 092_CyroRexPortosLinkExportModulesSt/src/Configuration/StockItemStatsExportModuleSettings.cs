/*
 * Settings for this export module; it only passes the fixed key StockItemStats and the injected
 * application settings to the ModuleSettings base.
 */
using CyroRex.Portos.Link.Infrastructure;
using CyroRex.Portos.Link.Infrastructure.Services.Configuration;

namespace CyroRex.Portos.Link.ExportModules.StockItemStats.Configuration
{
    internal class StockItemStatsExportModuleSettings : ModuleSettings, IStockItemStatsExportModuleSettings
    {
        public StockItemStatsExportModuleSettings(IAppSettings appSettings)
            : base("StockItemStats", appSettings)
        {
        }
    }
}
