/*
 * Reads the analytical groups of the "SaleStats" module from application settings. It deserializes
 * them as AnalyticalGroup entries and wraps them in an AnalyticalGroups collection.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using CyroRex.Portos.Link.Infrastructure;
using CyroRex.Portos.Link.Infrastructure.Services.Configuration;

namespace CyroRex.Portos.Link.ExportModules.SaleStats.Configuration
{
    internal class SaleStatsExportModuleSettings : ModuleSettings, ISaleStatsExportModuleSettings
    {
        public SaleStatsExportModuleSettings(IAppSettings appSettings) : base("SaleStats", appSettings)
        {
        }

        public IAnalyticalGroups AnalyticalGroups
        {
            get
            {
                try
                {
                    // An absent key yields an empty list, so the property then returns an empty
                    // collection rather than null. The collection is rebuilt on every read, and
                    // any failure is rethrown as InvalidOperationException with the original as
                    // inner exception.
                    var groups = this.moduleSettings.GetAsOrDefault("AnalyticalGroups", new List<AnalyticalGroup>());
                    return new AnalyticalGroups(groups.Cast<IAnalyticalGroup>().ToList());
                }
                catch (Exception ex)
                {
                    throw new InvalidOperationException("Unable to process analytical groups settings from configuration.", ex);
                }
            }
        }
    }
}
