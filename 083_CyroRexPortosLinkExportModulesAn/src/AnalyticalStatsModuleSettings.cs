/*
 * Reads this module's settings from the "AnalyticalStats" section of the application settings. It
 * exposes the configured analytical groups and falls back to an empty list when none are stored.
 */
namespace CyroRex.Portos.Link.ExportModules.AnalyticalStats
{
    using System.Collections.Generic;
    using System.Windows;

    using CyroRex.Portos.Link.ExportModules.AnalyticalStats.Models;
    using CyroRex.Portos.Link.ExportModules.AnalyticalStats.ViewModels.Mocks;
    using CyroRex.Portos.Link.Infrastructure;
    using CyroRex.Portos.Link.Infrastructure.Services;
    using CyroRex.Portos.Link.Infrastructure.Services.Configuration;

    internal class AnalyticalStatsModuleSettings : ModuleSettings, IAnalyticalStatsModuleSettings
    {
        public AnalyticalStatsModuleSettings(IAppSettings appSettings)
            : base("AnalyticalStats", appSettings)
        {

        }

        public AnalyticalGroups AnalyticalGroups
        {
            get
            {
                // Each read builds a new AnalyticalGroups from the stored value, so changes made
                // to a returned list are not kept.
                var analyticalGroups = this.moduleSettings.GetAsOrDefault("AnalyticalGroups", new List<AnalyticalGroup>());
                return new AnalyticalGroups(analyticalGroups);
            }
        }
    }
}
