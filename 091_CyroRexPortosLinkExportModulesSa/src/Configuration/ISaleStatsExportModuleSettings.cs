/*
 * Module settings that also expose the configured analytical groups.
 */
using CyroRex.Portos.Link.Infrastructure.Services.Configuration;

namespace CyroRex.Portos.Link.ExportModules.SaleStats.Configuration
{
    internal interface ISaleStatsExportModuleSettings : IModuleSettings
    {
        IAnalyticalGroups AnalyticalGroups { get; }

    }
}
