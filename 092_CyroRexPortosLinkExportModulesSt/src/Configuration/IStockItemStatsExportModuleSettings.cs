using CyroRex.Portos.Link.Infrastructure.Services.Configuration;

namespace CyroRex.Portos.Link.ExportModules.StockItemStats.Configuration
{
    /// <summary>
    /// Settings of the stock item stats export module.
    /// </summary>
    internal interface IStockItemStatsExportModuleSettings : IModuleSettings
    {
    }
}
