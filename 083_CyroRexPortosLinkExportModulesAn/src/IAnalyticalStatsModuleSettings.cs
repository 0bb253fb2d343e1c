/*
 * Module settings contract that adds the configured analytical groups to the shared module
 * settings.
 */
namespace CyroRex.Portos.Link.ExportModules.AnalyticalStats
{
    using CyroRex.Portos.Link.ExportModules.AnalyticalStats.Models;
    using CyroRex.Portos.Link.Infrastructure.Services.Configuration;

    public interface IAnalyticalStatsModuleSettings : IModuleSettings
    {
        AnalyticalGroups AnalyticalGroups { get; }
    }
}
